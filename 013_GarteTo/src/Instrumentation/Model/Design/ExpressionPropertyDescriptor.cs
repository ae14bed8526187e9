/*
 * Shows one property of an Element in a property grid as an editable string expression, stored as
 * an ExpressionBinding in the element's Expressions collection rather than in the property itself.
 * Name, display name, category and description come from the wrapped descriptor, while the type is
 * always string and is never read-only. Reads look up the binding by property name, and writes
 * create it on demand or remove it when the text is blank.
 */
using System;
using System.Collections.Generic;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Instrumentation.Model.Design
{
	internal class ExpressionPropertyDescriptor : System.ComponentModel.PropertyDescriptor
	{
		private System.ComponentModel.PropertyDescriptor underlyingProperty;
		public ExpressionPropertyDescriptor(System.ComponentModel.PropertyDescriptor underlyingProperty) : base(underlyingProperty.Name, new System.Attribute[0])
		{
			this.underlyingProperty = underlyingProperty;
		}
		public override string Name
		{
			get
			{
				return this.underlyingProperty.Name;
			}
		}
		public override bool IsBrowsable
		{
			get
			{
				return true;
			}
		}
		public override string DisplayName
		{
			get
			{
				return this.underlyingProperty.DisplayName;
			}
		}
		public override string Category
		{
			get
			{
				return this.underlyingProperty.Category;
			}
		}
		public override string Description
		{
			get
			{
				return this.underlyingProperty.Description;
			}
		}
		public override System.Type ComponentType
		{
			get
			{
				return typeof (Element);
			}
		}
		public override System.Type PropertyType
		{
			get
			{
				return typeof (string);
			}
		}
		public override bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
		public override bool CanResetValue(object component)
		{
			return false;
		}
		public override System.ComponentModel.AttributeCollection Attributes
		{
			get
			{
				// Only the localizable description attribute is carried over from the wrapped
				// property, so the grid sees none of its other attributes.
				System.Attribute a = this.underlyingProperty.Attributes[typeof (GarteTo.Framework.Localization.LocalizableDescriptionAttribute)];
				if (a != null)
				{
					return new System.ComponentModel.AttributeCollection(new System.Attribute[]
					{a});
				}
				return new System.ComponentModel.AttributeCollection(new System.Attribute[0]);
			}
		}
		/// <summary>
		/// Linear search by name that returns the first match or null; the cast throws if the
		/// component is not an Element.
		/// </summary>
		private ExpressionBinding FindBinding(object component)
		{
			ExpressionBindingCollection expressionBindingCollection = ((Element) component).Expressions;
			foreach (ExpressionBinding expressionBinding in expressionBindingCollection)
			{
				if (expressionBinding.PropertyName == this.Name)
				{
					return expressionBinding;
				}
			}
			return null;
		}
		/// <summary>
		/// Get-or-create: when no binding matches, it adds a new one named after this property, so
		/// even a lookup can grow the collection.
		/// </summary>
		private ExpressionBinding GetBinding(object component)
		{
			ExpressionBinding expressionBinding = this.FindBinding(component);
			if (expressionBinding != null)
			{
				return expressionBinding;
			}
			ExpressionBindingCollection expressionBindingCollection = ((Element) component).Expressions;
			expressionBinding = expressionBindingCollection.Add(new ExpressionBinding());
			expressionBinding.PropertyName = this.Name;
			return expressionBinding;
		}
		private void ClearDataBinding(object component)
		{
			ExpressionBinding expressionBinding = this.FindBinding(component);
			if (expressionBinding != null)
			{
				ExpressionBindingCollection expressionBindingCollection = ((Element) component).Expressions;
				expressionBindingCollection.Remove(expressionBinding);
			}
		}
		/// <summary>
		/// Resetting deletes the binding, after which GetValue reports an empty string.
		/// </summary>
		public override void ResetValue(object component)
		{
			this.ClearDataBinding(component);
		}
		public override object GetValue(object component)
		{
			ExpressionBinding expressionBinding = this.FindBinding(component);
			if (expressionBinding == null)
			{
				return string.Empty;
			}
			return expressionBinding.Expression;
		}
		public override void SetValue(object component, object value)
		{
			string text = this.GetBinding(component).Expression;
			string text2 = (string) value;
			// Whitespace-only text, such as "  ", removes the binding that GetBinding may have
			// just added; a null value throws at Trim.
			if (text2.Trim() == string.Empty)
			{
				this.ClearDataBinding(component);
			}
			else
			{
				this.GetBinding(component).Expression = text2;
			}
			// Raised after either branch so listeners refresh after both a set and a clear.
			this.OnValueChanged(this, new System.EventArgs());
		}
		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}
		public override object GetEditor(System.Type editorBaseType)
		{
			// The same editor type is returned whatever editorBaseType is requested.
			return new ExpressionBindingEditor();
		}
	}
}
