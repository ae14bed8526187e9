// Stand-in for the ERP client's UI API (SAPbouiCOM): the cockpit widget event. The stand-in has no cockpit,
// so the event is declared for add-ons to subscribe and is never raised.
namespace SAPbouiCOM
{
    public enum BoWidgetEventTypes
    {
        wet_ADD_WIDGET = 0,
        wet_REMOVE_WIDGET = 1
    }

    public class WidgetData
    {
        public BoWidgetEventTypes EventType { get; set; }
        public string WidgetType { get; set; }
        public Form Form { get; set; }
    }

    public delegate void _IApplicationEvents_WidgetEventEventHandler(ref WidgetData pWidgetData, out bool BubbleEvent);

    public partial class Application
    {
        public event _IApplicationEvents_WidgetEventEventHandler WidgetEvent;
    }
}
