// Stand-in for Unity's UI event data.
namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public int button;
    }
}
