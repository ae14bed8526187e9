/*
 * Wraps a framework function button with the settings a rule needs. Key, Name, FormType,
 * PicturePath, NoButton, SideBar and Position read and write straight through to the wrapped
 * button, while the other settings live only in this class. The wrapped button exists only after
 * one of the SetFunctionButton overloads has run; before that, every pass-through accessor throws
 * NullReferenceException. The IRuleMetadata members give fixed answers apart from RuleName.
 */
using System;
using SAPbouiCOM;
using SwissAddonFramework.UI.FunctionButton;

namespace JalteTix.Logic.FunctionButton
{
    class FunctionButton : IRuleMetadata
    {
        /// <summary>
        /// Null until a SetFunctionButton overload assigns it, and each overload replaces it with a
        /// new instance.
        /// </summary>
        private SwissAddonFramework.UI.FunctionButton.FunctionButton fb;

        private string description;
        private FunctionType type;
        private string function;
        private FunctionButtonDelegate functionEvent;
        private string permission;

        public string Key
        {
            get { return fb.Key; }
            set { fb.Key = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Name
        {
            get { return fb.Value; }
            set { fb.Value = value; }
        }

        public FunctionType Type
        {
            get { return type; }
            set { type = value; }
        }

        public string FormType
        {
            get { return fb.FormType; }
            set { fb.FormType = value; }
        }

        public string Function
        {
            get { return function; }
            set { function = value; }
        }

        public FunctionButtonDelegate FunctionEvent
        {
            get { return functionEvent; }
            set { functionEvent = value; }
        }

        public string PicturePath
        {
            get { return fb.PicturePath; }
            set { fb.PicturePath = value; }
        }

        public bool NoButton
        {
            get { return fb.NoButton; }
            set { fb.NoButton = value; }
        }

        public bool SideBar
        {
            get { return fb.SideBar; }
            set { fb.SideBar = value; }
        }

        public int Position
        {
            get { return fb.Position; }
            set { fb.Position = value; }
        }

        /// <summary>
        /// Returns the same instance this wrapper writes to, so a change made through it shows up
        /// in the pass-through properties, and the reverse.
        /// </summary>
        internal SwissAddonFramework.UI.FunctionButton.FunctionButton FrameworkFunctionButton
        {
            get { return fb; }
        }
        
        public string Permission
        {
            get { return permission; }
            set { permission = value; }
        }

        /// <summary>
        /// ErrorBox and ErrorStatus are plain auto-properties that stay false until set; nothing in
        /// this class reads them.
        /// </summary>
        public bool ErrorBox
        {
            get;
            set;
        }

        public bool ErrorStatus
        {
            get;
            set;
        }

        public void SetFunctionButton(string key, string description, string name, FunctionType type, string formType, string function, FunctionButtonDelegate functionEvent, string picturePath, bool noButton, string permission, int position, bool errorBox, bool errorStatus, bool sideBar)
        {
            // fb must be built before Position and SideBar are assigned below, because those
            // setters write into it. The name is passed through Constants.ReplaceAndTranslate
            // before it goes to the framework, and the fourth argument is null.
            fb = new SwissAddonFramework.UI.FunctionButton.FunctionButton(key, Constants.ReplaceAndTranslate(name), formType, null, picturePath, noButton);
            Description = description;
            Type = type;
            Function = function;
            FunctionEvent = functionEvent;
            Permission = permission;
            Position = position;
            ErrorBox = errorBox;
            ErrorStatus = errorStatus;
            SideBar = sideBar;
        }

        /// <summary>
        /// Builds a fresh framework button from funb's values instead of sharing funb's, so later
        /// changes to one do not reach the other. funb must already be set up, or reading its Key
        /// or Name throws. Its Name is passed through Constants.ReplaceAndTranslate once more.
        /// </summary>
        public void SetFunctionButton(FunctionButton funb)
        {
            fb = new SwissAddonFramework.UI.FunctionButton.FunctionButton(funb.Key, Constants.ReplaceAndTranslate(funb.Name), funb.FormType, null, funb.PicturePath, funb.NoButton);
            Description = funb.Description;
            Type = funb.Type;
            Function = funb.Function;
            FunctionEvent = funb.FunctionEvent;
            Permission = funb.Permission;
            Position = funb.Position;
            ErrorBox = funb.ErrorBox;
            ErrorStatus = funb.ErrorStatus;
            SideBar = funb.SideBar;
        }

        /// <summary>
        /// The rule name is the Description, not the button's Name.
        /// </summary>
        public string RuleName
        {
            get { return Description; }
        }

        public string RuleType
        {
            get { return "Function Button"; }
        }

        public string ItemUID
        {
            get { return string.Empty; }
        }

        public string Column
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// A function button always reports right-click, with an empty ItemUID and Column.
        /// </summary>
        public BoEventTypes EventType
        {
            get { return BoEventTypes.et_RIGHT_CLICK; }
        }
    }
}
