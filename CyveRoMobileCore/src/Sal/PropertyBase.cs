/*
 * Base for statements that read a boolean from a view model property chosen by an enum value.
 * Subclasses supply GetPropertyResult, and GetKeyWord always gives NONE.
 */
using DMA.Common.Enums;
using DMA.Common.Interfaces;

#nullable disable
namespace CyveRo.Mobile.Core.Sal
{
  public abstract class PropertyBase<T, TEnum> : IStatementAble 
  where T : IMobileViewModelProperties
  where TEnum : struct
  {
    protected PropertyBase(T viewmodel, TEnum myproperty)
    {
      this.ViewModel = viewmodel;
      this.MyProperty = myproperty;
    }

    public bool IsNegation { get; set; }

    public bool IsProperty => true;

    public TEnum MyProperty { get; set; }

    public T ViewModel { get; set; }

    public KeyWord GetKeyWord() => KeyWord.NONE;

    public bool SetNegation() => this.IsNegation;

    public override string ToString() => this.MyProperty.ToString();

    /// <summary>
    /// A property may open a sequence or follow a keyword, but it may never follow another
    /// property.
    /// </summary>
    public bool Validate(bool isFirstStatement, IStatementAble previousStatement)
    {
      return previousStatement == null || !previousStatement.IsProperty;
    }

    public abstract bool? GetPropertyResult(string argument);
  }
}
