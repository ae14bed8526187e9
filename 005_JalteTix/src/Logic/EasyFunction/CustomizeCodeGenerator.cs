/*
 * Builds C# source text as plain strings, to be put into user-customised code elsewhere. Two
 * builders turn a rule type and rule name into a call to the matching executor's ExecuteRule,
 * passing a variable named pVal. That means the generated text only compiles where pVal is in
 * scope. The optimizer variant also ends with a line returning
 * SwissAddonFramework.Global.SAPAction. A third builder emits a __pVal field plus one private
 * wrapper per command name. Each wrapper forwards its args string to
 * EasyFunctionExecutor.ExecuteCommand, and the command names match the keys in CommandFactory
 * without regard to case.
 */
using System.Text;
using SwissAddonFramework.Language;
using System.Data.Common;

namespace JalteTix.Logic.EasyFunction
{
    internal class CustomizeCodeGenerator
    {
        /// <summary>
        /// Chooses the output language for GetHelperFunctionCode. Only CSharp has a case there, so
        /// VB gives an empty string.
        /// </summary>
        public enum Language
        {
            CSharp = 0,

            VB = 1,
        }

        /// <summary>
        /// Chooses which executor the generated call targets: the EasyFunction executor or the
        /// RowFunction executor.
        /// </summary>
        public enum RuleType
        {
            EasyFunction = 0,

            RowFunction = 1,
        }

        /// <summary>
        /// Returns two lines of code for a rule. For example, EasyFunction with "Check" gives the
        /// line JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteRule("Check", pVal);
        /// followed by return SwissAddonFramework.Global.SAPAction;.
        /// </summary>
        public static string CreateOptimizerCode(RuleType ruleType, string ruleName)
        {
            StringBuilder result = new StringBuilder();

            switch (ruleType)
            {
                case RuleType.EasyFunction:
                    {
                        // ruleName goes between the quotes exactly as given, with no escaping.
                        // pVal is not defined in the snippet and must exist wherever the text is
                        // inserted.
                        result.AppendLine(string.Format("JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteRule(\"{0}\", pVal);", ruleName));
                        break;
                    }

                case RuleType.RowFunction:
                    {
                        result.AppendLine(string.Format("JalteTix.Logic.RowFunction.RowFunctionExecutor.ExecuteRule(\"{0}\", pVal);", ruleName));
                        break;
                    }
            }
            // This line is appended after the switch, so it is there even when ruleType matches no
            // case. The snippet's value is then whatever SAPAction holds once the rule has run.
            result.AppendLine("return SwissAddonFramework.Global.SAPAction;");

            return result.ToString();
        }

        /// <summary>
        /// Same call line as CreateOptimizerCode but with no return statement, so it suits a void
        /// context. A ruleType outside the two cases yields an empty string.
        /// </summary>
        public static string CreateFunctionButtonCode(RuleType ruleType, string ruleName)
        {
            StringBuilder result = new StringBuilder();

            switch (ruleType)
            {
                case RuleType.EasyFunction:
                    {
                        result.AppendLine(string.Format("JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteRule(\"{0}\", pVal);", ruleName));
                        break;
                    }

                case RuleType.RowFunction:
                    {
                        result.AppendLine(string.Format("JalteTix.Logic.RowFunction.RowFunctionExecutor.ExecuteRule(\"{0}\", pVal);", ruleName));
                        break;
                    }
            }

            return result.ToString();
        }

        /// <summary>
        /// Emits a field and one wrapper method per command. Generated code can then write, for
        /// example, ShowMessage("text") instead of the full ExecuteCommand call.
        /// </summary>
        public static string GetHelperFunctionCode(Language language)
        {
            StringBuilder result = new StringBuilder();

            switch (language)
            {
                case Language.CSharp:
                    {
                        // The generated field starts out null. Every wrapper passes __pVal, so
                        // whatever value it holds when a wrapper runs is the event the command
                        // receives.
                        result.AppendLine("private JalteTix.Logic.CustomizeEvent __pVal = null;");
                        // Each wrapper passes its own name as the command name. Lower-cased, that
                        // name equals one of the case keys in CommandFactory.CreateCommand, such
                        // as "calculate".
                        result.AppendLine("private void Calculate(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"Calculate\", args, __pVal); }");
                        result.AppendLine("private void CallFunction(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"CallFunction\", args, __pVal); }");
                        result.AppendLine("private void CallRowFunction(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"CallRowFunction\", args, __pVal); }");
                        result.AppendLine("private void Click(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"Click\", args, __pVal); }");
                        result.AppendLine("private void ColorField(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ColorField\", args, __pVal); }");
                        result.AppendLine("private void ColorText(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ColorText\", args, __pVal); }");
                        result.AppendLine("private void CopyPaste(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"CopyPaste\", args, __pVal); }");
                        result.AppendLine("private void DisableField(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"DisableField\", args, __pVal); }");
                        result.AppendLine("private void DoubleClick(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"DoubleClick\", args, __pVal); }");
                        result.AppendLine("private void EnableField(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"EnableField\", args, __pVal); }");
                        result.AppendLine("private void ExecutePrintDef(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ExecutePrintDef\", args, __pVal); }");
                        result.AppendLine("private void ExecuteUserQuery(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ExecuteUserQuery\", args, __pVal); }");
                        result.AppendLine("private void Freeze(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"Freeze\", args, __pVal); }");
                        result.AppendLine("private void GetData(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"GetData\", args, __pVal); }");
                        result.AppendLine("private void HideField(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"HideField\", args, __pVal); }");
                        result.AppendLine("private void HighlightRow(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"HighlightRow\", args, __pVal); }");
                        result.AppendLine("private void MenuClick(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"MenuClick\", args, __pVal); }");
                        result.AppendLine("private void MessageQuestion(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"MessageQuestion\", args, __pVal); }");
                        result.AppendLine("private void OpenDocument(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"OpenDocument\", args, __pVal); }");
                        result.AppendLine("private void SetData(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"SetData\", args, __pVal); }");
                        result.AppendLine("private void SetPaneLevel(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"SetPaneLevel\", args, __pVal); }");
                        result.AppendLine("private void SetValue(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"SetValue\", args, __pVal); }");
                        result.AppendLine("private void ShowField(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ShowField\", args, __pVal); }");
                        result.AppendLine("private void ShowGrid(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ShowGrid\", args, __pVal); }");
                        result.AppendLine("private void ShowMessage(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ShowMessage\", args, __pVal); }");
                        result.AppendLine("private void ShowUDTHandler(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ShowUDTHandler\", args, __pVal); }");
                        result.AppendLine("private void SQLQuery(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"SQLQuery\", args, __pVal); }");
                        result.AppendLine("private void StatusBarError(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"StatusBarError\", args, __pVal); }");
                        result.AppendLine("private void StatusBarSuccess(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"StatusBarSuccess\", args, __pVal); }");
                        result.AppendLine("private void StatusBarWarning(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"StatusBarWarning\", args, __pVal); }");
                        result.AppendLine("private void StopSAPAction(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"StopSAPAction\", args, __pVal); }");
                        result.AppendLine("private void Unfreeze(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"Unfreeze\", args, __pVal); }");
                        result.AppendLine("private void ViewData(string args) { JalteTix.Logic.EasyFunction.EasyFunctionExecutor.ExecuteCommand(\"ViewData\", args, __pVal); }");
                        break;
                    }

            }
            // For Language.VB no case matches, and the method returns an empty string.
            return result.ToString();
        }
    }
}
