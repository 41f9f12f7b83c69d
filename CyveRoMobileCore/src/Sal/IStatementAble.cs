/*
 * One statement in an expression built from keywords. It may be a property or a negation, it
 * validates itself against the previous statement, and it yields a nullable property result.
 */
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IStatementAble
    {
        bool IsNegation { get; }
        bool IsProperty { get; }

        KeyWord GetKeyWord();
        bool? GetPropertyResult(string argument);
        bool SetNegation();
        string ToString();
        bool Validate(bool isFirstStatement, IStatementAble previousStatement);
    }
}
