namespace DMA.Common.Enums
{
    /// <summary>
    /// Strength of a new password, as the score of the password checker (0 to 4).
    /// </summary>
    public enum PasswordForceStrength
    {
        DontUseLogin = 0,
        NotEnougthStrength = 1,
        LessSixCharactersWithSpecialAndNumber = 2,
        LessSixCharactersWith = 3
    }
}
