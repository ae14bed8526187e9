/*
 * Builds the exceptions the reporting library raises, with one static factory per error, so that
 * message text and exception type are kept in one place. Messages come from
 * Language.CurrentLanguage under the "Reporting.Exceptions" category, with a key, the English text
 * and, where the text has {0} or {1} placeholders, the values for them. A factory returns the
 * exception without throwing it, so the caller has to throw the result itself. Most factories
 * produce InvalidOperationException; the rest use ArgumentException, IndexOutOfRangeException,
 * InvalidCastException, NotSupportedException, ApplicationException, or the library's own
 * data-navigation, report-control or cancel-render exceptions.
 */
using System;
using System.Text;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting
{
    /// <summary>
    /// Класс, предназначенный для формирования исключительных ситуаций (ошибок) и предупреждений
    /// библиотеки Reporting.DOM
    /// </summary>
    [GarteTo.Framework.ExcludeDocumentation]
    public class ReportingExceptionBuilder
    {
        /// <summary>
        /// Private, so no instance can be created and all use goes through the static factories.
        /// </summary>
        private ReportingExceptionBuilder()
        {
        }

        /// <summary>
        /// Like the other factories that take no parameters, this one passes no format values, so
        /// the message is the fixed text for its key, and the InvalidOperationException has no
        /// inner exception.
        /// </summary>
        public static Exception EngineIsNotAvailable()
        {
                        string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "EngineIsNotAvailable",
                                                                         "Engine is not available in current state");
            return new InvalidOperationException(exceptionMessage);
        }

        public static Exception CanNotUndoCommand()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "CanNotUndoCommand",
                                                                         "Can't undo command");
            return new InvalidOperationException(exceptionMessage);
        }

        /// <summary>
        /// This position pair and the page pair below use separate keys, so position and page
        /// messages can be translated differently.
        /// </summary>
        public static Exception AlreadyLastPosition()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "AlreadyLastPosition",
                                                                         "Already at the last position");
            return new InvalidOperationException(exceptionMessage);
        }

        public static Exception AlreadyFirstPosition()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                       "AlreadyFirstPosition",
                                                                       "Already at the first position");
            return new InvalidOperationException(exceptionMessage);
        }

        public static Exception AlreadyLastPage()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                       "AlreadyLastPage",
                                                                       "Already at the last page");
            return new InvalidOperationException(exceptionMessage);
        }

        public static Exception AlreadyFirstPage()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "AlreadyFirstPage",
                                                                         "Already at the first page");
            return new InvalidOperationException(exceptionMessage);
        }

        /// <summary>
        /// Uses the same no-argument pattern: a fixed message for its own key inside an
        /// InvalidOperationException.
        /// </summary>
        public static Exception HistoryStackIsNotInitialized()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "HistoryStackIsNotInitialized",
                                                                         "History stack is not initialized");
            return new InvalidOperationException(exceptionMessage);
        }

        public static Exception CanNotRedoCommand()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "CanNotRedoCommand",
                                                                         "Can't redo command");
            return new InvalidOperationException(exceptionMessage);
        }

        /// <summary>
        /// slotName fills {0}: with the English text, a slot named "Printer" gives "The Printer can
        /// not save document".
        /// </summary>
        public static Exception SlotCanNotSaveDocument(string slotName)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "ThisSlotCanNotSaveDocument",
                                                                         "The {0} can not save document",
                                                                         slotName);

            return new InvalidOperationException(exceptionMessage);
        }

        public static Exception RenderingAlreadyStarted()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "RenderingAlreadyStarted",
                                                                         "Rendering already started");

            return new InvalidOperationException(exceptionMessage);
        }

		public static Exception SearchingIsNotStarted()
		{
			string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
																		 "SearchingIsNotStarted",
																		 "Searching is not started");

			return new InvalidOperationException(exceptionMessage);			
		}


        public static Exception DocumentIsEmpty()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "DocumentIsEmpty",
                                                                         "Document is empty");
            return new InvalidOperationException(exceptionMessage);
        }

		/// <summary>
		/// Built the same way as DocumentIsEmpty: fixed text, no inner exception.
		/// </summary>
		public static Exception SourceIsNotDefined()
		{
			string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
																		 "SourceIsNotDefined",
																		 "Source is not defined");
			return new InvalidOperationException(exceptionMessage);
		}

		public static Exception SelectionIsEmpty()
		{
			string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
																		 "SelectionIsEmpty",
																		 "Selection is empty");
			return new InvalidOperationException(exceptionMessage);
		}

		public static Exception CanNotDeleteLastPage()
		{
			string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
																		 "CanNotDeleteLastPage",
																		 "Can't delete last page in document");
			return new InvalidOperationException(exceptionMessage);
		}

        public static Exception NoNavigatorOnStack()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "NoNavigatorOnStack",
                                                                         "There is no navigator on the stack");
            return new InvalidOperationException(exceptionMessage);
        }
        
		/// <summary>
		/// No placeholder, so the message does not say which path was empty.
		/// </summary>
		public static Exception CanNotStartNavigationForEmptyPath()
		{
			string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
																		 "CanNotStartNavigationForEmptyPath",
																		 "Can't start navigation for empty path.");
			return new InvalidOperationException(exceptionMessage);
		}
        
		/// <summary>
		/// The path fills {0}: "Orders" gives "Navigator Orders is already started".
		/// </summary>
		public static Exception NavigatorAlreadyStarted(string path)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "NavigatorAlreadyStarted",
                                                     "Navigator {0} is already started",
                                                     path);
            return new InvalidOperationException(exceptionMessage);
        }

        /// <summary>
        /// The navigator name fills {0}, as in "Can't find navigator: Orders".
        /// </summary>
        public static Exception CanNotFindNavigator(string name)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "CanNotFindNavigator",
                                                     "Can't find navigator: {0}",
                                                     name);
            return new InvalidOperationException(exceptionMessage);
        }

		public static Exception IncorrectDataForAggregate()
		{
			string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
																		 "IncorrectDataForAggregate",
																		 "Incorrect data for aggregate");
			return new InvalidOperationException(exceptionMessage);
		}

		/// <summary>
		/// The English text already says where the error arose, so no values are passed.
		/// </summary>
		public static Exception FactsCollectionIsEmpty()
		{
			string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
																		 "FactsCollectionIsEmpty",
																		 "Pivot table can not be builded, because Facts collection is empty.");
			return new InvalidOperationException(exceptionMessage);
		}
        
		/// <summary>
		/// arg does not appear in the message; it becomes the second ArgumentException argument,
		/// the parameter name, because the text has no placeholder.
		/// </summary>
		public static Exception CanNotFindBoundsInvisibleControl(string arg)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "CanNotFindBoundsInvisibleControl",
                                                     "Can't find bounds of invisible control");
            return new ArgumentException(exceptionMessage, arg);
        }

        /// <summary>
        /// Unlike the bounds factory, this one puts the name into the message through {0} and sets
        /// no parameter name on the ArgumentException.
        /// </summary>
        public static Exception CanNotFindAggregate(string aggregateName)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "CanNotFindAggregate",
                                                     "Can't find aggregate {0}",
                                                     aggregateName);
            return new ArgumentException(exceptionMessage);
        }

        /// <summary>
        /// The upper bound arrives already as a string and fills {0}: "5" gives "Tab index must be
        /// from 0 to 5". The result is an IndexOutOfRangeException.
        /// </summary>
        public static Exception TabIndexOutOfRange(string length)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "TabIndexOutOfRange",
                                         "Tab index must be from 0 to {0}",
                                         length);
            return new IndexOutOfRangeException(exceptionMessage);
        }

        /// <summary>
        /// Passes an empty string where the field-based factories pass a field name, and has no
        /// inner exception.
        /// </summary>
        public static Exception NullNavigatorException()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "NullNavigatorException",
                                         "Can't create navigator for null");
            return new Data.DataNavigationException("", exceptionMessage, null);
        }

        /// <summary>
        /// languageName fills {0}, and the message goes into an ApplicationException rather than an
        /// InvalidOperationException.
        /// </summary>
        public static Exception CanNotFindCompilerFor(string languageName)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "CanNotFindCompilerFor",
                                         "Can't find ScriptLanguage compiler for {0}",
                                         languageName);
            return new ApplicationException(exceptionMessage);
        }

		/// <summary>
		/// The key is "DataSourceEmptyException", not the method name, so translations must use
		/// that key. The cause e is kept as the inner exception and the field name is passed both
		/// into {0} and to the exception.
		/// </summary>
		public static Exception DataSourceEmpty(string fieldName, Exception e)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "DataSourceEmptyException",
                                         "Data source is empty. Can't get field {0}",
                                         fieldName); 
            return new Data.DataNavigationException(fieldName, exceptionMessage, e);
        }

        /// <summary>
        /// innerException may be null; it is passed on as given.
        /// </summary>
        public static Exception CanNotFindField(string fieldName, Exception innerException)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "CanNotFindField",
                                         "Can't find field {0}",
                                         fieldName); 
            return new Data.DataNavigationException(fieldName, exceptionMessage, innerException);
        }

		/// <summary>
		/// Forwards with a null inner exception, so both overloads share the same key and text.
		/// </summary>
		public static Exception CanNotFindField(string fieldName)
		{
			return CanNotFindField(fieldName, null);
		}

        /// <summary>
        /// Fills two placeholders: {0} is the data source name and {1} is control.Name, so
        /// "Customers" and a control named "table1" give "Can't find DataSource Customers for
        /// table1 " in English. Because control.Name is read here, a null control throws
        /// NullReferenceException before any exception is built.
        /// </summary>
        public static Exception CanNotFindDataSourceFor(DOM.ReportControl control, string dataSourceName, Exception innerException)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "CantGetDataSource",
                                         "Can't find DataSource {0} for {1} ",
                                         dataSourceName, control.Name
                                         );
            return new DOM.ReportControlException(control, exceptionMessage, innerException);
        }

        /// <summary>
        /// The variant without a control: a plain InvalidOperationException with no inner
        /// exception.
        /// </summary>
        public static Exception CanNotFindDataSource(string dataSourceName)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                                         "CanNotFindDataSource",
                                                                         "Can't find DataSource {0}",
                                                                         dataSourceName
                                         );
            return new InvalidOperationException(exceptionMessage);
        }

        /// <summary>
        /// {0} is the script name and {1} is the control's name; the failure is wrapped with its
        /// cause in a ReportControlException tied to that control.
        /// </summary>
        public static Exception UserScriptFailed(String scriptName, DOM.ReportControl control, Exception innerException)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "UserScriptFailed",
                                         "{0} user script failed in {1}",
                                         scriptName, control.Name
                                         );
            return new DOM.ReportControlException(control, exceptionMessage, innerException);
        }

        /// <summary>
        /// Uses its own key but the same pattern as UserScriptFailed, with {1} filled by the
        /// literal "Document": a script named "Init" gives "Init user script failed in Document".
        /// It wraps the cause in an ApplicationException tied to no control.
        /// </summary>
        public static Exception DocumentScriptFailed(string scriptName, Exception innerException)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "DocumentScriptFailed",
                                         "{0} user script failed in {1}",
                                         scriptName, "Document"
                                         );
            return new ApplicationException(exceptionMessage, innerException);
        }

        /// <summary>
        /// Fills {0} with the parameter name and {1} with the target type name, and returns an
        /// InvalidCastException.
        /// </summary>
        public static Exception CanNotCastParameter(String parameterName, string parameterTypeName)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                         "CanNotCastParameter",
                                         "Can not cast parameter {0} to {1}",
                                         parameterName, parameterTypeName
                                         );
            return new InvalidCastException(exceptionMessage);
        }

        /// <summary>
        /// The message has no placeholder; the control goes only to the ReportControlException,
        /// which has no inner exception.
        /// </summary>
        public static Exception SubreportIsNull(DOM.ReportControl control)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "SubreportIsNull",
                                                     "Subreport template is null");
            return new DOM.ReportControlException(control, exceptionMessage, null);
        }

        /// <summary>
        /// Passing null as the inner exception gives the same result as the one-argument
        /// constructor.
        /// </summary>
        public static Exception MasterReportIsNull()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "MasterReportIsNull",
                                                     "Master report is null");
            return new InvalidOperationException(exceptionMessage, null);
        }

        /// <summary>
        /// Returns the nested CancelRenderException, so a catch for that type can separate a user
        /// cancel from other rendering failures.
        /// </summary>
        public static Exception RenderingCanceledByUser()
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "RenderingCanceledByUser",
                                                     "Rendering canceled by user");
            return new CancelRenderException(exceptionMessage);
        }

        /// <summary>
        /// typeName fills {0}: "Page" gives "Operation is not supported by Page".
        /// </summary>
        public static Exception OperationIsNotSupported(string typeName)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "OperationIsNotSupported",
                                                     "Operation is not supported by {0}", typeName);
            return new NotSupportedException(exceptionMessage);
        }

        /// <summary>
        /// Joins two lookups with Environment.NewLine, so the message is the error line followed by
        /// the advice line, each translated under its own key.
        /// </summary>
        public static Exception ActionControlError(string typeName)
        {
            string exceptionMessage = Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "ActionControlError",
                                                     "Object should be cast to ToolBarButton or MenuItem");
            exceptionMessage += Environment.NewLine;
            exceptionMessage += Language.CurrentLanguage.GetString("Reporting.Exceptions",
                                                     "ActionControlAdvice",
                                                     "Please use Bind function.");
            return new ArgumentException(exceptionMessage);
        }

        /// <summary>
        /// Builds the message inline; its key is "DiferentPageRenderLengthOnDoublePass", which
        /// differs from the method name, so resource entries must use that exact key.
        /// </summary>
        public static Exception DiferentRenderLengthOnDoublePass()
		{
        	return new InvalidOperationException(Language.CurrentLanguage.GetString("Reporting.Exceptions",
        	                                                                        "DiferentPageRenderLengthOnDoublePass",
            	                                                                    "On the second pass it is generated the page, which length differs from the length of the result page got during the generation on the first pass."));
        }

		/// <summary>
		/// Nested exception type marked Serializable; the two constructors below only pass the
		/// message to the base Exception or leave it unset.
		/// </summary>
		[Serializable]
        internal class CancelRenderException : Exception
        {
            /// <summary>
            /// Leaves the message at the default that the base Exception supplies.
            /// </summary>
            public CancelRenderException()
            {
            }

            public CancelRenderException(string message) : base(message)
            {
            }
        }
    }
}
