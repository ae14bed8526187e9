/*
 * Works out what a data source holds so that its items can be bound. The item type comes from an
 * array element type, a typed indexer or the first item. Item property descriptors come from
 * ITypedList, an array element type, a typed indexer or a sample item, and otherwise from the
 * source's own properties. An IListSource is unwrapped to its list first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Utilities
{
  /// <exclude/>
  [ExcludeDocumentation]
  [ComVisible(true)]
  public sealed class DataBindingUtilities
  {
    #region static
    /// <summary>
    /// Accepts a Type or an instance. A Type that is neither an array nor has a typed indexer is
    /// returned as it is, and an empty enumerable instance gives typeof(object).
    /// </summary>
    static Type GetListItemType(object dataSource)
    {
      if (dataSource == null)
        return null;

      Type dataSourceType = dataSource is Type ? dataSource as Type : dataSource.GetType();

      if (typeof(Array).IsAssignableFrom(dataSourceType))
        return dataSourceType.GetElementType();

      PropertyInfo indexer = GetTypedIndexer(dataSourceType);
      if (indexer != null)
        return indexer.PropertyType;

      object instance = dataSource is Type ? null : dataSource;
      if (instance is IEnumerable)
      {
        object firstItem = GetFirstItemByEnumerable(instance as IEnumerable);
        return (firstItem == null) ? typeof(object) : firstItem.GetType();
      }

      return dataSourceType;
    }

    /// <summary>
    /// A list gives its element 0; any other sequence is reset, read once and reset again. An
    /// enumerator whose Reset throws NotSupportedException, as C# iterator blocks do, gives null
    /// even when items exist, and a null first item returns the same null as an empty source.
    /// </summary>
    public static object GetFirstItemByEnumerable(IEnumerable enumerable)
    {
      object result = null;
      // первый случай  - IList

      if (enumerable is IList)
      {
        IList list = enumerable as IList;

        if (list.Count > 0)
          return list[0];
        else
          return null;
      }

      try
      {
        IEnumerator enumerator = enumerable.GetEnumerator();

        enumerator.Reset();

        if (enumerator.MoveNext())
          result = enumerator.Current;

        enumerator.Reset();
      }
      catch (NotSupportedException)
      {
        return null;
      }

      return result;
    }

    /// <summary>
    /// Searches only list-like types. Among public indexers whose type is not object, the last one
    /// found wins unless one named Item appears, which stops the scan. List&lt;string&gt; gives its
    /// string Item indexer, while ArrayList's object-typed indexer gives null.
    /// </summary>
    static PropertyInfo GetTypedIndexer(Type type)
    {
      if (typeof(IList).IsAssignableFrom(type) ||
        typeof(ITypedList).IsAssignableFrom(type) ||
        typeof(IListSource).IsAssignableFrom(type))
      {
        PropertyInfo indexer = null;
        PropertyInfo[] indexers =
          type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

        for (int i = 0; i < indexers.Length; i++)
        {
          if (indexers[i].GetIndexParameters().Length > 0 &&
            indexers[i].PropertyType != typeof(object))
          {
            indexer = indexers[i];
            if (indexer.Name == "Item")
              break;
          }
        }
        return indexer;
      }
      return null;
    }

    /// <summary>
    /// A Type is resolved to its item type first. A non-list object gives its own properties, so a
    /// single object binds as one record.
    /// </summary>
    public static PropertyDescriptorCollection GetListItemProperties(object dataSource)
    {
      if (dataSource == null)
        return new PropertyDescriptorCollection(null);

      if (dataSource is Type)
        return TypeDescriptor.GetProperties(GetListItemType(dataSource as Type));

      object list = dataSource;
      if (dataSource is IListSource)
        list = (dataSource as IListSource).GetList();

      if (list is ITypedList)
        return (list as ITypedList).GetItemProperties(null);

      if (list is IEnumerable)
        return GetListItemPropertiesByEnumerable(list as IEnumerable);

      return TypeDescriptor.GetProperties(list);
    }

    private static PropertyDescriptorCollection GetListItemPropertiesByEnumerable(IEnumerable enumerable)
    {
      PropertyDescriptorCollection items = null;
      Type enumerableType = enumerable.GetType();

      // попытаемся получить типизированные Property Descriptors, например для массивов
      if (typeof(Array).IsAssignableFrom(enumerableType))
      {
        items =
            TypeDescriptor.GetProperties(enumerableType.GetElementType());
      }
      else
      {
        ITypedList typedList = enumerable as ITypedList;

        if (typedList != null)
        {
          items =
            typedList.GetItemProperties(null);

        }
        else
        {
          PropertyInfo indexer =
            GetTypedIndexer(enumerableType);
          // Item types that implement ICustomTypeDescriptor are skipped here, so their properties
          // come from a real item further down.
          if ((indexer != null) &&
            !typeof(ICustomTypeDescriptor).IsAssignableFrom(indexer.PropertyType))
          {
            items = TypeDescriptor.GetProperties(indexer.PropertyType);
          }
        }
      }

      if (items != null)
        return items;

      //  обработаем случай когда это енумератор

      object firstItem = GetFirstItemByEnumerable(enumerable);
      // A string is an enumerable of chars, so it skips the sample-item step and gets its own
      // properties. An empty non-string source gives an empty collection, and a non-list whose
      // first item has no properties falls back to the source's properties.
      if (!(enumerable is String))
      {
        if (firstItem == null)
          return new PropertyDescriptorCollection(null);

        items = TypeDescriptor.GetProperties(firstItem);

        if ((enumerable is IList) || ((items != null) && (items.Count != 0)))
          return items;
      }

      return TypeDescriptor.GetProperties(enumerable);
    }
    #endregion

    #region public static
    public static IEnumerable GetEnumerable(object dataSource)
    {
      if (dataSource == null)
        return null;
      return ((dataSource is IListSource) ? (dataSource as IListSource).GetList() : dataSource) as IEnumerable;
    }
    #endregion
  }
}
