/*
 * Wraps one control-point property of an element, or of an element designer, and moves it either
 * by writing the vector directly or by writing an r(...) expression binding. GetPointType picks
 * the mode from the element's expression bindings and its nearest ancestor that implements
 * ILinkedSupported. A drag is expected to call RememberPosition first, then set Position, then
 * GetCommand, which compares the current state with the remembered position and expression to
 * build an undoable command.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection.Emit;
using System.Collections.Generic;
using GarteTo.Framework;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Model.Runtime;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Model.CommandsModel;
using GarteTo.Instrumentation.Model.Drawing;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Represents a control point of element designer.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class PointDescriptor
	{
		private PropertyDescriptor property;
		private ControlPointAttribute attribute;
		private object element;
		private Vector oldPosition;

		private string oldExpression = string.Empty;
		private string newExpression = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:PointDescriptor"/> class 
		/// using property, attribute and element.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <param name="attribute">The attribute.</param>
		/// <param name="element">The element.</param>
		public PointDescriptor(PropertyDescriptor property, ControlPointAttribute attribute, object element)
		{
			this.property = property;
			this.attribute = attribute;
			this.element = element;
		}

		/// <summary>
		/// Gets the property.
		/// </summary>
		public PropertyDescriptor Property
		{
			get { return property; }
		}

		/// <summary>
		/// Gets the attribute of control point.
		/// </summary>
		public ControlPointAttribute Attribute
		{
			get { return attribute; }
		}

		/// <summary>
		/// Gets the element.
		/// </summary>
		public object Element
		{
			get { return element; }
		}

		/// <summary>
		/// Gets or sets the position of control point.
		/// </summary>
		public Vector Position
		{
			get { return (Vector)property.GetValue(element); }
			set
			{
				// A Frozen point has no case here, so assigning Position to it changes nothing.
				switch (GetPointType())
				{
					case PointType.Free:
						property.SetValue(element, value);
						break;
					case PointType.Linked:
						// A Linked point is not set directly; SetLink writes a radius expression
						// and recalculates the element instead.
						SetLink(value);
						break;
				};
			}
		}

		/// <summary>
		/// Gets the old position of control point.
		/// </summary>
		public Vector OldPosition
		{
			get { return oldPosition; }
		}

		/// <summary>
		/// Gets the old expression.
		/// </summary>
		public string OldExpression
		{
			get { return oldExpression; }
		}

		/// <summary>
		/// Gets the new expression.
		/// </summary>
		public string NewExpression
		{
			get { return newExpression; }
		}

		/// <summary>
		/// Remembers current positions of control point.
		/// </summary>
		public void RememberPosition()
		{
			// Only a real Element carries expression bindings; when element is a designer,
			// oldExpression stays empty.
			Element objectElement = element as Element;

			oldExpression = string.Empty;
			if (objectElement != null)
			{
				ExpressionBinding binding = objectElement.Expressions[property.Name];
				if (binding != null)
				{
					oldExpression = binding.Expression;
				}
			}
			
			oldPosition = (Vector)Property.GetValue(Element);
		}

		/// <summary>
		/// Gets the command.
		/// </summary>
		/// <returns></returns>
		public Command GetCommand()
		{
			if (GetPointType() == PointType.Linked)
			{
				CompositeCommand command = new CompositeCommand();
				// Each part is added only if it changed, so an unchanged linked point yields an
				// empty composite command; the property change passes the current value together
				// with the remembered position.
				if (oldPosition != Position)
				{
					command.Commands.Add(new ChangePropertyCommand(Element, Property, Property.GetValue(Element), oldPosition));
				}
				if (oldExpression != newExpression)
				{
					command.Commands.Add(new ChangePropertyCommand(Element, new ExpressionPropertyDescriptor(Property), newExpression, oldExpression));
				}
				return command;
			}
			else
			{
				// Free and Frozen points get a single property-change command, even when the
				// position did not change.
				return new ChangePropertyCommand(Element, Property, Property.GetValue(Element), oldPosition);
			}
		}

		/// <summary>
		/// Sets the link.
		/// </summary>
		/// <param name="value">The value to set as link.</param>
		public void SetLink(Vector value)
		{
			Element objectElement = element as Element;
			if (objectElement != null)
			{
				ILinkedSupported linked = GetLinked(objectElement);
				if (linked != null)
				{
					// The radius from the linked ancestor is converted from the internal unit to
					// the instrument's unit (the internal unit when there is no instrument),
					// rounded to two places and written with the invariant culture. For example,
					// 12.3456 in a unit whose ShortName is mm gives r(12.35mm).
					double rad = linked.GetRadius(value);
					Unit measureUnit = Unit.InternalUnit;
					Instrument instrument = objectElement.Instrument;
					if (instrument != null)
					{
						measureUnit = instrument.MeasureUnit;
					}
					double radUnit = Unit.Convert(rad, Unit.InternalUnit, measureUnit);
					newExpression = "r(" + Math.Round(radUnit,2).ToString(System.Globalization.CultureInfo.InvariantCulture) + measureUnit.ShortName + ")";
					// The binding is added on first link and edited in place afterwards, so the
					// property keeps a single binding.
					if (objectElement.Expressions[property.Name] == null)
					{
						objectElement.Expressions.Add(new ExpressionBinding(property.Name, newExpression));
					}
					else
					{
						objectElement.Expressions[property.Name].Expression = newExpression;
					}
					objectElement.Recalculate();
					objectElement.Invalidate();
				}
			}
		}

		/// <summary>
		/// Resets the link.
		/// </summary>
		public void ResetLink()
		{
			Element objectElement = element as Element;
			if (objectElement != null)
			{
				ILinkedSupported linked = GetLinked(objectElement);
				if (objectElement.Expressions[property.Name] != null)
				{
					// Only an r(...) constant binding under a linked ancestor is removed; any
					// other binding stays in place and newExpression keeps its value.
					if (linked != null &&
						CanModified(objectElement.Expressions[property.Name].Expression))
					{
						newExpression = string.Empty;
						objectElement.Expressions.Remove(objectElement.Expressions[property.Name]);
						objectElement.Recalculate();
						objectElement.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets the type of control point.
		/// </summary>
		/// <returns>PointType</returns>
		public PointType GetPointType()
		{
			Element objectElement = element as Element;
			ElementDesigner elemDesigner;
			if (objectElement == null)
			{
				// The control point may belong to a designer rather than an element; the
				// designer's Element is then used for the binding lookup.
				elemDesigner = element as ElementDesigner;
				if (elemDesigner != null)
				{
					objectElement = elemDesigner.Element as Element;
				}
			}
			
			PointType type = PointType.Free;
			if (objectElement != null)
			{
				ExpressionBinding binding = objectElement.Expressions[property.Name];
				if(binding == null)
				{
					// With no binding on the property itself, the first bound name listed in
					// DependsOn decides the type.
					foreach (string propDependsName in Attribute.DependsOn)
					{
						binding = objectElement.Expressions[propDependsName];
						if(binding != null)
							break;
					}
				}
				if (binding != null)
				{
					// Any binding freezes the point; it becomes Linked only for an r(...) constant
					// with a linked ancestor. For example, r(5) gives Linked, r(x) gives Frozen,
					// and no binding gives Free.
					type = PointType.Frozen;
					if (CanModified(binding.Expression) && GetLinked(objectElement) != null)
					{
						type = PointType.Linked;
					}
				}
			}
			return type;
		}

		private ILinkedSupported GetLinked(Element e)
		{
			if (e != null)
			{
				// The search starts at the parent, so the element itself is never returned; the
				// nearest matching ancestor wins and null means none.
				Composite current = e.Parent;
				while (current != null && !(current is ILinkedSupported))
				{
					current = current.Parent;
				}
				return current as ILinkedSupported;
			}
			return null;
		}

		private bool CanModified(string expression)
		{
			Framework.Expressions.Parser parser = new Framework.Expressions.Parser();
			Framework.Expressions.AtomExp atom = parser.Parse(expression);
			Framework.Expressions.FunctionCallExp funcCall = atom as Framework.Expressions.FunctionCallExp;
			if (funcCall != null)
			{
				// Accepts only a call to r, in any letter case, with exactly one argument that is
				// a constant or a negated constant: r(5) and R(-5) pass, r(1,2) and r(-x) fail.
				if (funcCall.FunctionName.ToLower() == "r" && 
					funcCall.Arguments != null &&
					funcCall.Arguments.Length == 1)
				{
					Framework.Expressions.AtomExp arg = funcCall.Arguments[0];
					if (arg is Framework.Expressions.ConstExp)
					{
						return true;
					}
					else
					{
						if (arg is Framework.Expressions.UnaryMinusOperatorExp &&
							(arg as Framework.Expressions.UnaryMinusOperatorExp).Arg is Framework.Expressions.ConstExp)
						{
							return true;
						}
					}
				}
			}
			
			return false;
		}
	}
}
