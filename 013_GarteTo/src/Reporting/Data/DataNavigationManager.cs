using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using GarteTo.Reporting.Data;

namespace GarteTo.Reporting.Data
{
    /// <summary>
    /// Менеджер навигаторов отчета.
    /// </summary>
    public class DataNavigationManager
    {
        IDataSourceManager dataSourceManager;
        ArrayList navigators = new ArrayList();

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="dataSourceManager">Менеджер источников данных.</param>
        public DataNavigationManager(IDataSourceManager dataSourceManager)
        {
            this.dataSourceManager = dataSourceManager;
        }

        /// <summary>
        /// Возвращает навигатор по заданному пути.
        /// </summary>
        /// <param name="path">Путь к навигатору.</param>
        /// <returns>Навигатор.</returns>
        public DataNavigator GetNavigator(string path)
        {
            // An empty path means the innermost (most recently started) navigator; an empty stack
            // throws.
            if (path == string.Empty)
                if (navigators.Count == 0)
                    throw ReportingExceptionBuilder.NoNavigatorOnStack();
                else
                    return (DataNavigator)navigators[navigators.Count - 1];

            string[] navPath = null;
            DataNavigator result = null;
            int navPosition = 1;
            string currPath = path;

            // Tries the full path first, then drops the last element each round until a stacked
            // navigator matches by name, ignoring case. Example: with "Orders" on the stack,
            // "Orders.Lines" fails and then "Orders" matches.
            while (navPosition > 0 && result == null)
            {
                for (int i = navigators.Count - 1; i >= 0; i--)
                {
                    DataNavigator nav = (DataNavigator)navigators[i];
                    if (nav.Name.ToUpper() == currPath.ToUpper())
                    {
                        result = nav;
                        break;
                    }
                }

                if (result == null)
                {
                    if (navPath == null)
                    {
                        // The path is split only on the first miss, so a direct match skips
                        // parsing.
                        navPath = StringToPath(path);
                        navPosition = navPath.Length;
                    }
                    navPosition--;
                    currPath = PathToString(navPath, 0, navPosition);
                }
            }
            // When no prefix matched, the first element is taken as a data source name and the
            // rest is resolved from it.
            if (result == null)
            {
                object dataSource = dataSourceManager.GetDataSource(navPath[0]);
                result = DataNavigator.CreateNavigator(dataSource);
                navPosition = 1;
            }

            // Elements past the matched prefix are fields of the match, resolved one by one, such
            // as "Lines" in the example above.
            if (navPath != null && navPath.Length > navPosition)
            {
                result = GetChildNavigator(result, SubPath(navPath, navPosition, navPath.Length - navPosition));
            }
            return result;
        }

        /// <summary>
        /// Добавляет новый навигатор в стек навигаторов.
        /// </summary>
        /// <param name="path">Путь к новому навигатору (имя привязки).</param>
        /// <returns>Новый навигатор.</returns>
        public DataNavigator StartNavigator(string path)
        {
            if (path == string.Empty)
                throw ReportingExceptionBuilder.CanNotStartNavigationForEmptyPath();
            DataNavigator result = GetNavigator(path);
            // A navigator already on the stack is reused and not pushed again. A new one is named
            // by the full path so later lookups find it directly.
            if (!navigators.Contains(result))
            {
                result.Name = path;
                navigators.Add(result);
            }
            // Restarts iteration when the navigator has already moved.
            if (result.RecordNumber != 0)
            {
                result.Reset();
            }
            return result;
        }

        /// <summary>
        /// Добавляет новый навигатор в стек навигаторов.
        /// </summary>
        /// <param name="path">Путь к новому навигатору (имя привязки).</param>
        /// <param name="navigator">Новый навигатор.</param>
        public void StartNavigator(string path, DataNavigator navigator)
        {
            navigator.Name = path;
            navigators.Add(navigator);
        }

        /// <summary>
        /// Завершает работу заданного навигатора.
        /// </summary>
        /// <param name="dataNavigator">Навигатор.</param>
        public void EndNavigator(DataNavigator dataNavigator)
        {
            // Removes the first occurrence only.
            navigators.Remove(dataNavigator);
        }

        /// <summary>
        /// Возвращает текущее значение по имени заданного поля.
        /// </summary>
        /// <param name="name">Имя поля.</param>
        /// <returns>Текущее значение в заданной точке снятия данных.</returns>
        public object GetFieldValue(string name)
        {
            // Example: "Orders.Total" reads field "Total" of navigator "Orders"; a bare "Total"
            // reads from the innermost navigator.
            return GetNavigator(RetrieveNavigatorPath(name)).GetFieldValue(RetrieveFieldPath(name));
        }

        DataNavigator GetChildNavigator(DataNavigator parent, string[] path)
        {
            DataNavigator current = parent;
            foreach (string navigator in path)
			{
				// A missing step throws, naming the element that failed.
				current = current.GetFieldNavigator(navigator);
				if (current == null)
					throw ReportingExceptionBuilder.CanNotFindNavigator(navigator);
			}
            return current;
        }

        /// <summary>
        /// Возвращает разделитель полей пути.
        /// </summary>
        public static string PathSeparator
        {
            get
            {
                return ".";
            }
        }

        /// <summary>
        /// The input is one regex match including its trailing dot. Example: "$'a.b'." becomes
        /// "a.b", "$'it''s'." becomes "it's", and "Orders." becomes "Orders".
        /// </summary>
        static string PreparePathItem(string value)
        {
            string result = value;
            string src = value.Trim();
            if (src.IndexOf(@"$'") == 0)
                result = src.Substring(2, src.Length - 3).Replace(@"''", @"'");
            return result.Remove(result.Length - 1, 1);
        }
        static Regex pathReg = null;

        static Dictionary<string, string[]> stringToPathCashe = new Dictionary<string, string[]>();
        
        /// <summary>
        /// Разделяет путь на элементы.
        /// </summary>
        /// <param name="stringPath">Путь к навигатору или полю навигатора.</param>
        /// <returns>Массив элементов пути.</returns>
        public static string[] StringToPath(string stringPath)
        {
            string[] result = null;
            
            // Results are cached per input string for the life of the process.
            if (!stringToPathCashe.TryGetValue(stringPath, out result))
            {
                result = new string[] { string.Empty };
                if (pathReg == null)
                {
                    pathReg = new Regex(@"(\s*\$'([^']|('')){1,}'\s*\.){1}|([^.]{1,}\.)", RegexOptions.Compiled); //<'Name'>.|[^.]{1,}. но с экранированными точками
                }
                StringBuilder prepPath = new StringBuilder(stringPath);
                // The dot makes the last element end with a dot like the others, which the pattern
                // requires. An empty path gets no dot and yields an empty array.
                if (!string.IsNullOrEmpty(stringPath))
                    prepPath.Append(@".");
                MatchCollection mcPath = pathReg.Matches(prepPath.ToString());
                // Example: "Orders.$'a.b'.Qty" gives ["Orders", "a.b", "Qty"].
                string[] strPath = new String[mcPath.Count];
                for (int i = 0; i < strPath.Length; i++)
                {
                    strPath[i] = PreparePathItem(mcPath[i].Value);
                }
                result = strPath;

                // Checked again under the lock: another thread may have added the path since the
                // unlocked lookup.
                lock (stringToPathCashe)
                {
                    if (!stringToPathCashe.ContainsKey(stringPath))
                        stringToPathCashe.Add(stringPath, result);
                }
            }
            return result;
        }
        static Dictionary<string, string> pathItemToStringCashe = new Dictionary<string, string>();

        /// <summary>
        /// метод для формирования имен свойств в случае если у них есть разделительные символы
        /// </summary>
        public static string PathItemToString(string value)
        {
            string result = value;
            if (!pathItemToStringCashe.TryGetValue(value, out result))
            {
                result = value;

                // Elements containing a dot or a quote are wrapped in $'...' with quotes doubled,
                // so StringToPath splits them back unchanged. Example: "a.b" gives "$'a.b'".
                if (value.IndexOf('.') >= 0 || value.IndexOf('\'') >= 0)
                    result = string.Format("$'{0}'", value.Replace(@"'", @"''"));

                // The key is checked again under the lock because another thread may have added it
                // after the unlocked lookup.
                lock (pathItemToStringCashe)
                    if (!pathItemToStringCashe.ContainsKey(value))
                        pathItemToStringCashe.Add(value, result);
            }
            return result;
        }

        /// <summary>
        /// Осуществляет сборку строки по заданному массиву. 
        /// </summary>
        /// <param name="path">Массив элементов пути.</param>
        /// <param name="startIndex">Индекс первого элемента, с которого следует произвести сборку.</param>
        /// <param name="count">Количество элементов, которые следует собрать.</param>
        public static string PathToString(string[] path, int startIndex, int count)
        {
            string[] res = new string[count];
            for (int i = 0; i < count; i++)
            {
                res[i] = PathItemToString(path[startIndex + i]);
            }
            // Each element is re-quoted as needed, so PathToString(StringToPath(p)) keeps elements
            // intact.
            return String.Join(PathSeparator, res, 0, res.Length);
        }

        /// <summary>
        /// Joins both parts as they are, without quoting either one.
        /// </summary>
        public static string CombinePathItem(string path1, string path2)
        {
            return path1 + PathSeparator + path2;
        }
        /// <summary>
        /// Осуществляет сборку строки по заданным элементам пути. 
        /// </summary>
        /// <param name="path">Элементы пути.</param>
        public static string PathToString(params string[] path)
        {
            return PathToString(path, 0, path.Length);
        }

        /// <summary>
        /// Выделяет подмассив из заданного массива.
        /// </summary>
        /// <param name="path">Массив элементов пути.</param>
        /// <param name="startIndex">Индекс первого элемента массива, с которого следует начать определение.</param>
        /// <param name="count">Количество элементов, которые следует определить.</param>
        /// <returns>Массив элементов.</returns>
        public static string[] SubPath(string[] path, int startIndex, int count)
        {
            string[] result = new String[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = path[startIndex + i];
            }
            return result;
        }

        /// <summary>
        /// Возвращает путь к навигатору по полному пути поля навигатора.
        /// </summary>
        /// <param name="path">Полный путь поля навигатора.</param>
        /// <returns>Путь навигатора.</returns>
        public static string RetrieveNavigatorPath(string path)
        {
            string[] pathArray = StringToPath(path);
            // A single element has no navigator part, and GetNavigator reads an empty path as the
            // innermost navigator.
            if (pathArray.Length <= 1)
                return string.Empty;
            return PathToString(pathArray, 0, pathArray.Length - 1);
        }

        /// <summary>
        /// Возвращает имя поля по полному пути поля навигатора.
        /// </summary>
        /// <param name="path">Полный путь поля навигатора.</param>
        /// <returns>Имя поля.</returns>
        public static string RetrieveFieldPath(string path)
        {
            string[] pathArray = StringToPath(path);
            if (pathArray.Length <= 0)
                return string.Empty;
            // The field name comes back re-quoted, e.g. "$'a.b'" for the element a.b.
            return PathItemToString(pathArray[pathArray.Length - 1]);
        }
    }
}
