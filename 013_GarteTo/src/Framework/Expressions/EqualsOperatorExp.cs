using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions
{
	/// <summary>
	/// Проверяет эквивалетны ли значения выражений
	/// </summary>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public class EqualsOperatorExp : OperatorExp
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="arg1">Первое выражение узла</param>
		/// <param name="arg2">Второе выражений узла</param>
		public EqualsOperatorExp(AtomExp arg1, AtomExp arg2): base (arg1, arg2)
		{}

		/// <summary>
		/// Выполняет выражение
		/// </summary>
		/// <param name="site">Реализует методы, выполняющие поиск объектов вызываемых из выражений</param>
		/// <returns>Результат выполнения выражения</returns>
		public override object Evaluate(IExpressionSite site)
		{
			// Static object.Equals: true if both results are null, or if the first result's own
			// Equals accepts the second. Values of different types, such as boxed int 1 and double
			// 1.0, compare unequal.
			return Equals(this.Arg1.Evaluate(site), this.Arg2.Evaluate(site));
		}
	}
}
