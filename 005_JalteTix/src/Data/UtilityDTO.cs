/*
 * Describes one row of the LANVAVEL_FIELD user table: a named rule with a trigger (form type,
 * item, column, event, before/inner flags, form mode), a basis triple, an expression, warning and
 * error display flags, a dependency and a rule id. Every property is a string marked ToPersist
 * with a FieldType. Its Size, DefaultValue and Description attributes declare how the column is
 * defined. The class itself holds no logic beyond getters and setters.
 */
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.DI;
using System;

namespace JalteTix.Data 
{
	[Tablename("LANVAVEL_FIELD")]
    [Description("zenterel customize Field Optimizer")]
	internal class UtilityDTO : ACustomizeDTO
	{
		/// <summary>
		/// Backing fields for every property except InnerEvent, which is an auto-property.
		/// </summary>
		private String			ruleName;
		private String			type;
		private String			action;
		/// <summary>
		/// Four warning settings share one declaration: the flag, its memo text and two
		/// one-character display flags.
		/// </summary>
		private String			warning, warningText, warningBox, warningStatus;
		private String			active;
		
		private String			formTypeBasis;
		private String			itemUIDBasis;
		private String			columnBasis;
		
		private String			formType;
		private String			itemUID;
		private String			column;
		private String			eventType;
		private String			before;
		private String			formMode;
		private String			expression;

		private String			refresh;
		
		private String			easyFunctionRule;
		
		private String			errorBox, errorStatus;
		
		private String			dependency;
		
		private String			ruleId;
		
		public UtilityDTO() {}
		
		/// <summary>
		/// Only sets Code and does not load any stored values, so all other properties stay null
		/// until assigned.
		/// </summary>
		public UtilityDTO(string code) {
			Code = code;
		}
			
		/// <summary>
		/// The only property without a DefaultValue attribute.
		/// </summary>
		[Size (254)]
		[Description ("Name of the Rule")]
		[ToPersist]
		[FieldType (FieldTypes.db_Alpha)]
		public String RuleName {
			get { return ruleName; }
			set { ruleName = value; }
		}
		
        /// <summary>
        /// Although the default "1" is numeric, it is held and stored as an alpha string of up to
        /// 20 characters.
        /// </summary>
        [ToPersist]
        [DefaultValue("1")]
        [FieldType(FieldTypes.db_Alpha)]
        [Description("Type")]
        [Size(20)]
        public String Type {
            get { return type; }
            set { type = value; }
        }

		[Description ("Kind of Action")]
		[DefaultValue ("")]
		[ToPersist]
		[FieldType (FieldTypes.db_Alpha)]
		[Size (20)]
		public String Action {
			get { return action; }
			set { action = value; }
		}
		
		[DefaultValue ("N")]
		[FieldType (FieldTypes.db_Alpha)]
		[Size (1)]
		[ToPersist]
		[Description ("Display Warning")]
		public String Warning {
			get { return warning; }
			set { warning = value; }
		}
		
		/// <summary>
		/// A memo field, so it carries no Size attribute, like Expression.
		/// </summary>
		[ToPersist]
		[DefaultValue ("")]
		[Description ("Warning Text")]
		[FieldType (FieldTypes.db_Memo)]
		public String WarningText {
			get { return warningText; }
			set { warningText = value; }
		}
		
		[FieldType (FieldTypes.db_Alpha)]
		[ToPersist]
		[DefaultValue ("N")]
		[Description ("WarningBox")]
		[Size (1)]
		public String WarningBox {
			get { return warningBox; }
			set { warningBox = value; }
		}
		
		[FieldType (FieldTypes.db_Alpha)]
		[ToPersist]
		[Size (1)]
		[DefaultValue ("N")]
		[Description ("Warning Status")]
		public String WarningStatus {
			get { return warningStatus; }
			set { warningStatus = value; }
		}
		
		[DefaultValue ("N")]
		[FieldType (FieldTypes.db_Alpha)]
		[Size (1)]
		[ToPersist]
		[Description ("Active")]
		public String Active {
			get { return active; }
			set { active = value; }
		}
		
		/// <summary>
		/// Together with ItemUIDBasis and ColumnBasis, forms a 254-character basis triple that
		/// mirrors the FormType, ItemUID and Column trigger triple below.
		/// </summary>
		[Size (254)]
		[Description ("FormType Basis")]
		[FieldType (FieldTypes.db_Alpha)]
		[DefaultValue ("")]
		[ToPersist]
		public String FormTypeBasis {
			get { return formTypeBasis; }
			set { formTypeBasis = value; }
		}
		
		[FieldType (FieldTypes.db_Alpha)]
		[Description ("ItemUID Basis")]
		[Size (254)]
		[DefaultValue ("")]
		[ToPersist]
		public String ItemUIDBasis {
			get { return itemUIDBasis; }
			set { itemUIDBasis = value; }
		}
		
		[FieldType (FieldTypes.db_Alpha)]
		[ToPersist]
		[Size (254)]
		[DefaultValue ("")]
		[Description ("Column Basis")]
		public String ColumnBasis {
			get { return columnBasis; }
			set { columnBasis = value; }
		}
		
		[Size (254)]
		[ToPersist]
		[Description ("FormType of TriggerItem")]
		[FieldType (FieldTypes.db_Alpha)]
		[DefaultValue ("")]
		public String FormType {
			get { return formType; }
			set { formType = value; }
		}
		
		[Size (254)]
		[FieldType (FieldTypes.db_Alpha)]
		[ToPersist]
		[DefaultValue ("")]
		[Description ("ItemUID of TriggerItem")]
		public String ItemUID {
			get { return itemUID; }
			set { itemUID = value; }
		}
		
		[ToPersist]
		[FieldType (FieldTypes.db_Alpha)]
		[Size (254)]
		[Description ("Column of TriggerItem")]
		[DefaultValue ("")]
		public String Column {
			get { return column; }
			set { column = value; }
		}
		
		[Size (50)]
		[Description ("TriggerEvent")]
		[ToPersist]
		[DefaultValue ("")]
		[FieldType (FieldTypes.db_Alpha)]
		public String EventType {
			get { return eventType; }
			set { eventType = value; }
		}
		
		/// <summary>
		/// Like InnerEvent, a one-character flag defaulting to "Y". The Warning, WarningBox,
		/// WarningStatus, Active, Refresh, ErrorBox and ErrorStatus flags default to "N".
		/// </summary>
		[Size (1)]
		[DefaultValue ("Y")]
		[ToPersist]
		[FieldType (FieldTypes.db_Alpha)]
		[Description ("Before")]
		public String Before {
			get { return before; }
			set { before = value; }
		}

		/// <summary>
		/// An auto-property with no backing field, persisted like the others.
		/// </summary>
		[FieldType (FieldTypes.db_Alpha)]
		[Size (1)]
		[ToPersist]
		[Description ("InnerEvent")]
		[DefaultValue ("Y")]
		public String InnerEvent {
			get;
			set;
		}
		
		/// <summary>
		/// Stored through a property named Mode while the field is formMode. The default "-1" is a
		/// string of up to 50 characters.
		/// </summary>
		[ToPersist]
		[FieldType (FieldTypes.db_Alpha)]
		[DefaultValue ("-1")]
		[Size (50)]
		[Description ("FormMode")]
		public String Mode {
			get { return formMode; }
			set { formMode = value; }
		}
		
		[DefaultValue ("")]
		[ToPersist]
		[Description ("Expression")]
		[FieldType (FieldTypes.db_Memo)]
		public String Expression {
			get { return expression; }
			set { expression = value; }
		}
		
		[Size (1)]
		[ToPersist]
		[Description ("Refresh Item?")]
		[DefaultValue ("N")]
		[FieldType (FieldTypes.db_Alpha)]
		public String Refresh {
			get { return refresh; }
			set { refresh = value; }
		}
		
		/// <summary>
		/// Alpha with a 50-character limit, shorter than the 254 used for the form, item and column
		/// fields.
		/// </summary>
		[Description ("Easy Function Rule")]
		[ToPersist]
		[DefaultValue ("")]
		[FieldType (FieldTypes.db_Alpha)]
		[Size (50)]
		public String EasyFunctionRule {
			get { return easyFunctionRule; }
			set { easyFunctionRule = value; }
		}
		
		[FieldType (FieldTypes.db_Alpha)]
		[Description ("ErrorBox")]
		[Size (1)]
		[ToPersist]
		[DefaultValue ("N")]
		public String ErrorBox {
			get { return errorBox; }
			set { errorBox = value; }
		}
		
		[ToPersist]
		[FieldType (FieldTypes.db_Alpha)]
		[Size (1)]
		[Description ("Error Status")]
		[DefaultValue ("N")]
		public String ErrorStatus {
			get { return errorStatus; }
			set { errorStatus = value; }
		}
		
		[ToPersist]
		[FieldType (FieldTypes.db_Alpha)]
		[Size (254)]
		[DefaultValue ("")]
		[Description ("Dependency")]
		public String Dependency {
			get { return dependency; }
			set { dependency = value; }
		}
		
		/// <summary>
		/// An alpha string of up to 254 characters, kept apart from the row's Code.
		/// </summary>
		[Size (254)]
		[DefaultValue ("")]
		[Description ("Rule Id")]
		[ToPersist]
		[FieldType (FieldTypes.db_Alpha)]
		public String RuleId {
			get { return ruleId; }
			set { ruleId = value; }
		}
	}
}
