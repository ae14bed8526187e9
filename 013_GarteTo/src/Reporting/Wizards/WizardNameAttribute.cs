using System;

namespace GarteTo.Reporting.Wizards
{
    /// <summary>
    /// Объявляет, что данный класс мастера может быть запущен с помощью меню
    /// представленного в виде строки.
    /// 
    /// Пример использования: [WizardName("Меню/Строка")]
    /// </summary>
    public class WizardNameAttribute : Attribute
    {
        private string name = string.Empty;

        public WizardNameAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public static string GetWizardName(Type wizardType)
        {
            // Inherited attributes count, so a subclass without its own attribute takes its base
            // wizard's name.
            WizardNameAttribute attribute = (WizardNameAttribute)
               Attribute.GetCustomAttribute(wizardType, typeof(WizardNameAttribute));
            // Only a missing attribute falls back to the class name; an empty or null Name is
            // returned unchanged.
            if (attribute == null)
            {
                return wizardType.Name;
            }
            return attribute.Name;
        }
    }
}
