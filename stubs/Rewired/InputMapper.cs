// Stand-in for Rewired's InputMapper (Rewired): binds the next element input the host feeds to an action in a controller map.
using System;

namespace Rewired
{
    public class InputMapper
    {
        public class Context
        {
            public int actionId;
            public AxisRange actionRange;
            public ControllerMap controllerMap;
            public ActionElementMap actionElementMapToReplace;
        }

        public class Options
        {
            public float timeout = 5f;
            public bool ignoreMouseXAxis;
            public bool ignoreMouseYAxis;
        }

        public class InputMappedEventData
        {
            public ActionElementMap actionElementMap { get; internal set; }
        }

        public class StoppedEventData { }

        private Context context;

        public Options options { get; } = new Options();
        public float timeRemaining { get; private set; }

        public event Action<InputMappedEventData> InputMappedEvent;
        public event Action<StoppedEventData> StoppedEvent;

        public bool Start(Context mappingContext)
        {
            context = mappingContext;
            timeRemaining = options.timeout;
            if (!InputHost.mappers.Contains(this)) InputHost.mappers.Add(this);
            return true;
        }

        public void Stop()
        {
            if (InputHost.mappers.Remove(this)) StoppedEvent?.Invoke(new StoppedEventData());
        }

        internal void Tick(float dt)
        {
            if (options.timeout <= 0f) return;
            timeRemaining = Math.Max(0f, timeRemaining - dt);
            if (timeRemaining == 0f) Stop();
        }

        internal bool Map(ControllerType type, string elementName)
        {
            ControllerMap map = context.controllerMap;
            int element = ControllerMap.ElementId(type, elementName);
            if (map.controllerType != type) return false;
            if (type == ControllerType.Mouse && (options.ignoreMouseXAxis && element == 0 || options.ignoreMouseYAxis && element == 1)) return false;
            AxisRange range = ControllerMap.IsAxis(type, element) && context.actionRange == AxisRange.Full ? AxisRange.Full : AxisRange.Positive;
            Pole pole = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            ActionElementMap aem = context.actionElementMapToReplace;
            if (aem != null && map.Holds(aem))
            {
                aem.elementIdentifierId = element;
                aem.elementIdentifierName = elementName;
                aem.axisRange = range;
                aem.axisContribution = pole;
            }
            else
            {
                aem = map.Add(context.actionId, element, elementName, range, pole);
            }
            InputMappedEvent?.Invoke(new InputMappedEventData { actionElementMap = aem });
            Stop();
            return true;
        }
    }
}
