/*
 * Contract for field optimizer types, configured through Settings and run against a customize
 * event.
 */
using SwissAddonFramework;

namespace JalteTix.Logic.FieldOptimizer
{
    interface IType
    {
        bool Execute(CustomizeEvent pVal);
        void SetParameters(Settings settings);
        Settings Settings { get; set; }
    }
}
