using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Evaluates the predicates that the back office attaches to quick actions, such as
    /// "NOT|IsDirty|AND|Required", against a view model. Each statement is a key word (NOT, AND,
    /// OR) or one of the view model's properties (TEnum); the argument at the same index is handed
    /// to that property. An empty or unreadable predicate leaves the default value.
    /// </summary>
    public abstract class StatementService<TProperties, TEnum> : IStatementService<TProperties>
        where TProperties : IMobileViewModelProperties
        where TEnum : struct
    {
        private readonly ILogsService logsService;
        private readonly IMessageDialog messageDialog;
        private readonly ITranslationsService transService;

        protected StatementService(IMessageDialog messageDialog, ITranslationsService transService, ILogsService logsService)
        {
            this.messageDialog = messageDialog;
            this.transService = transService;
            this.logsService = logsService;
        }

        /// <summary>
        /// True while a NOT waits for the property it negates.
        /// </summary>
        public bool AddNegation { get; set; }

        /// <summary>
        /// Result of the last ParseStatements call.
        /// </summary>
        public bool PredicateResult { get; set; }

        /// <summary>
        /// The view model the properties are read from.
        /// </summary>
        public TProperties ViewModel { get; set; }

        /// <summary>
        /// Reads the statements from left to right; AND and OR combine the running result with the
        /// next property, without precedence. When a statement is unknown, misplaced or cannot be
        /// evaluated, the error is logged and shown and PredicateResult keeps the default value.
        /// </summary>
        public async Task ParseStatements(TProperties viewModel, bool predicateDefaultValue, List<string> statements, List<string> arguments)
        {
            ViewModel = viewModel;
            PredicateResult = predicateDefaultValue;
            AddNegation = false;
            if (statements == null || statements.Count == 0)
            {
                return;
            }

            bool? result = null;
            KeyWord pendingKeyWord = KeyWord.NONE;
            IStatementAble previous = null;
            for (int i = 0; i < statements.Count; i++)
            {
                IStatementAble current = GetStatement(statements[i]);
                if (current == null || !current.Validate(i == 0, previous))
                {
                    await ReportInvalidAsync(statements, statements[i]);
                    return;
                }

                if (current.IsProperty)
                {
                    if (current is PropertyBase<TProperties, TEnum> property)
                    {
                        property.IsNegation = AddNegation;
                    }

                    AddNegation = false;
                    bool? value = current.GetPropertyResult(arguments != null && i < arguments.Count ? arguments[i] : null);
                    if (value == null)
                    {
                        await ReportInvalidAsync(statements, statements[i]);
                        return;
                    }

                    bool propertyValue = current.SetNegation() ? !value.Value : value.Value;
                    if (result == null)
                    {
                        result = propertyValue;
                    }
                    else if (pendingKeyWord == KeyWord.OR)
                    {
                        result = result.Value || propertyValue;
                    }
                    else
                    {
                        result = result.Value && propertyValue;
                    }
                }
                else if (current.SetNegation())
                {
                    AddNegation = true;
                }
                else
                {
                    pendingKeyWord = current.GetKeyWord();
                }

                previous = current;
            }

            if (result == null || !previous.IsProperty)
            {
                await ReportInvalidAsync(statements, statements[statements.Count - 1]);
                return;
            }

            PredicateResult = result.Value;
        }

        /// <summary>
        /// Builds the evaluator of one property of the view model.
        /// </summary>
        protected abstract IStatementAble GetPropertySubClass(TEnum statement);

        private IStatementAble GetStatement(string statement)
        {
            if (Enum.TryParse(statement, out KeyWord keyWord) && keyWord != KeyWord.NONE)
            {
                return new KeyWordBase(keyWord);
            }

            if (Enum.TryParse(statement, out TEnum property))
            {
                return GetPropertySubClass(property);
            }

            return null;
        }

        private async Task ReportInvalidAsync(List<string> statements, string statement)
        {
            AddNegation = false;
            string predicate = string.Join("|", statements);
            await logsService.AddLogAsync(GetType().Name, "Invalid statement " + statement, predicate);
            messageDialog.SendLightMessage(transService.GetLabel(Label.ERROR) + " : " + predicate);
        }
    }
}
