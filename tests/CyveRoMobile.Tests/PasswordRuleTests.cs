/*
 * Calls CheckPassword.IsPasswordValid directly. Item1 of the result is the verdict and Item2 is
 * the score.
 */
using PasswordHelper;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// The password rule of <see cref="CheckPassword.IsPasswordValid"/>.
    /// </summary>
    public class PasswordRuleTests
    {
        /// <summary>
        /// Case by case: a long, varied password passes a length policy of 8. An 8-character one
        /// fails a policy of 12. The 5-character one fails even though 4 is met, so some rule other
        /// than length refuses it. The last one differs from the user name only in letter case.
        /// </summary>
        [Theory]
        [InlineData("Tr0ub4dour&3xyz!", "jdupont", 8, true)]
        [InlineData("Xk9#qLp2", "jdupont", 12, false)]
        [InlineData("Xk9#q", "jdupont", 4, false)]
        [InlineData("Zebra#Quartz7", "ZEBRA#QUARTZ7", 8, false)]
        public void IsPasswordValid_AppliesScoreLengthAndNameRules(string password, string userName, int lengthPolicy, bool expected)
        {
            var result = CheckPassword.IsPasswordValid(password, userName, lengthPolicy);

            Assert.Equal(expected, result.Item1);
        }

        [Fact]
        public void IsPasswordValid_EmptyPasswordFailsWithScoreZero()
        {
            var result = CheckPassword.IsPasswordValid("", "jdupont", 8);

            Assert.False(result.Item1);
            Assert.Equal(0, result.Item2);
        }

        [Fact]
        public void IsPasswordValid_WeakPasswordIsRefusedButKeepsItsScore()
        {
            var result = CheckPassword.IsPasswordValid("password1", "jdupont", 8);

            Assert.False(result.Item1);
            // The refused password still reports its computed score, which is below 2.
            Assert.True(result.Item2 < 2);
        }
    }
}
