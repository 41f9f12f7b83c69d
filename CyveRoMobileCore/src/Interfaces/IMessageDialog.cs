/*
 * Contract for the app's modal prompts: yes/no questions, date, time and decimal entry, text and
 * scan input, log-on forms and list choices, plus plain messages. Most prompts take an action for
 * the answer and, all but AskDateTime, one for cancel or no. Several also have an Async form that
 * returns the answer as a Task. AskDateTime, AskLogOnPwdSociety, AskText and AskTextForScan exist
 * only in callback form.
 */
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
	public interface IMessageDialog
	{
		/// <summary>
		/// There are three TaskCompletionSource properties, for bool, decimal and string results;
		/// each is paired by name with a SetNew method and a Get...Result method whose Task has the
		/// same result type.
		/// </summary>
		TaskCompletionSource<bool> TcsBool { get; }
		TaskCompletionSource<decimal> TcsDecimal { get; }
		TaskCompletionSource<string> TcsString { get; }

		void Ask(string yes, string no, string title, string mess, Action yesAction, Action noAction);
		Task<bool> AskAsync(string yes, string no, string title, string mess);
		void AskDate(DateTime utcDate, string text, string validText, Action<DateTime> okAction, Action cancelAction);
		Task<DateTime> AskDateAsync(DateTime utcDate, string text, string validText);
		void AskDateTime(DateTime utcDate, string text, string validText, Action<DateTime> okAction);
		void AskDecimal(string text, string cancelText, string validText, Action<decimal> okAction, Action cancelAction);
		/// <summary>
		/// Unlike the plain overload, this one takes AskDecimalParameters and hands a nullable
		/// decimal to okAction, so the answer can be null; AskDecimalAsync follows the same split.
		/// </summary>
		void AskDecimal(string text, string cancelText, string validText, AskDecimalParameters parameters, Action<decimal?> okAction, Action cancelAction);
		Task<decimal> AskDecimalAsync(string text, string cancelText, string validText);
		Task<decimal?> AskDecimalAsync(string text, string cancelText, string validText, AskDecimalParameters parameters);
		void AskLogOnPwd(string logOnText, string pwdText, string validText, string cancelText, string text, Action<LogOnPwdResult> validAction, Action cancelAction);
		Task<LogOnPwdResult> AskLogOnPwdAsync(string logOnText, string pwdText, string validText, string cancelText, string text);
		void AskLogOnPwdSociety(string logOnText, string pwdText, string societyText, string validText, string cancelText, string text, Action<LogOnPwdSocietyResult> validAction, Action cancelAction);
		void AskText(string title, string text, string cancelText, string validText, Action<string> okAction, Action cancelAction);
		void AskTextForScan(string title, string cancelText, Action<string> okAction, Action cancelAction);
		void AskTime(DateTime utcDate, string text, string validText, Action<DateTime> okAction, Action cancelAction);
		Task<DateTime> AskTimeAsync(DateTime utcDate, string text, string validText);
		/// <summary>
		/// Items are string/bool pairs, and the choice comes back as an int, either through
		/// chooseAction or as the result of ChooseAsync.
		/// </summary>
		void Choose(string cancelText, string title, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, bool>> items, Action<int> chooseAction, Action cancelAction);
		Task<int> ChooseAsync(string cancelText, string title, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, bool>> items);
		Task<bool> GetTcsBoolResult();
		Task<decimal> GetTcsDecimalResult();
		Task<string> GetTcsStringResult();
		void SendLightMessage(string message);
		void SendMessage(string message, string title);
		void SendMessage(string message);
		void SetNewTcsBool();
		void SetNewTcsDecimal();
		void SetNewTcsString();
	}
}
