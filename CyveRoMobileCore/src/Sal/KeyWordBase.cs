/*
 * A keyword statement in a statement sequence. NOT marks it as a negation, and GetKeyWord reports
 * NOT as NONE.
 */
using DMA.Common.Enums;

#nullable disable
namespace CyveRo.Mobile.Core.Sal
{
  public class KeyWordBase : IStatementAble
  {
    public KeyWordBase(KeyWord keyword) => this.MyKeyWord = keyword;

    public bool IsNegation => this.MyKeyWord == KeyWord.NOT;

    public bool IsProperty => false;

    public KeyWord MyKeyWord { get; set; }

    public KeyWord GetKeyWord() => this.MyKeyWord != KeyWord.NOT ? this.MyKeyWord : KeyWord.NONE;

    public bool? GetPropertyResult(string argument) => new bool?();

    public bool SetNegation() => this.IsNegation;

    public override string ToString() => this.MyKeyWord.ToString();

    /// <summary>
    /// A sequence must start with NOT, and two NOTs may not follow each other. NOT must follow a
    /// keyword, and any other keyword must follow a property. For example, a property then AND
    /// passes, while AND then AND fails.
    /// </summary>
    public bool Validate(bool isFirstStatement, IStatementAble previousStatement)
    {
      if (this.IsNegation && previousStatement != null && previousStatement.IsNegation)
        return false;
      if (isFirstStatement && !this.IsNegation)
        return false;
      return previousStatement == null || (!previousStatement.IsProperty ? this.IsNegation : !this.IsNegation);
    }
  }
}
