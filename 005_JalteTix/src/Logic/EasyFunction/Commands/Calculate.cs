using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;

namespace JalteTix.Logic.EasyFunction.Commands {
    class Calculate : CommandBase, ICommand {

        private const int expectedArgCount = 2;

        public Calculate(string args, CustomizeEvent pVal) : base(args, pVal, expectedArgCount) {}

        /// <summary>
        /// Args[0] is the target item, used as given. Args[1] is the expression,
        /// placeholder-resolved first and evaluated by DataTable.Compute, e.g. "2*(3+4)" writes 14
        /// as a decimal.
        /// </summary>
        public override void Execute() {
            try {
                ValidateArgCount();
                CheckFormIsValid();

                ResolvePlaceHolders(ref Args[1]);
                
                System.Data.DataTable dataTable = new System.Data.DataTable();
                Object computedValue = dataTable.Compute(Args[1], null);
                double value = Convert.ToDouble(computedValue, CultureInfo.InvariantCulture);
                // A value outside the decimal range throws on the cast and ends in
                // HandleException.
                FormDataHelper.SetFormData(SAPForm, CurrentRow, Args[0], (Decimal)value);
            } catch (Exception ex) {
                HandleException(ex);
            }
        }
    }
}
