namespace GarteTo.Reporting.Data.Olap
{
  /// <summary>
  /// Класс-фильтратор, ничего не делающий (позволяет пропускать все значения)
  /// </summary>
  public class EmptyFilter : IFilter
  {
    /// <summary>
    /// Use the shared Filter instance instead.
    /// </summary>
    private EmptyFilter()
    {
    }

    /// <summary>
    /// False means the value is never filtered out, so every value passes.
    /// </summary>
    public bool IsFiltered(object value)
    {
      return false;
    }

    /// <summary>
    /// Пустой фильтратор
    /// </summary>
    public static EmptyFilter Filter
    {
      get { return filter; }
    }

    private static EmptyFilter filter = new EmptyFilter();
  }
}
