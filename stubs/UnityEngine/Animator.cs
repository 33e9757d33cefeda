// Stand-in for UnityEngine.Animator: keeps its parameters readable and sends the animation events the
// scene gives it when they are due. No animation is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<AnimationEvent> events = new List<AnimationEvent>();

        class AnimationEvent
        {
            public string parameter, message;
            public float length, timeLeft = -1;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value)
                Begin(name);
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetTrigger(string name)
        {
            Begin(name);
        }

        /// <summary>
        /// The scene's animation event: when the parameter is set, after the clip's length in seconds
        /// the message goes to the scripts on this object.
        /// </summary>
        public void AddEvent(string parameter, float length, string message)
        {
            AnimationEvent e = new AnimationEvent();
            e.parameter = parameter;
            e.length = length;
            e.message = message;
            events.Add(e);
        }

        void Begin(string parameter)
        {
            foreach (AnimationEvent e in events)
            {
                if (e.parameter == parameter)
                    e.timeLeft = e.length;
            }
        }

        internal void Advance()
        {
            foreach (AnimationEvent e in events.ToArray())
            {
                if (e.timeLeft < 0)
                    continue;
                e.timeLeft -= Time.deltaTime * speed;
                if (e.timeLeft <= 0)
                {
                    e.timeLeft = -1;
                    Engine.Send(gameObject, e.message);
                }
            }
        }
    }
}
