// Stand-in for UnityEngine.Animator: keeps its parameters readable, sends the animation events the
// scene gives it when they are due, and shows or hides the objects the scene gives it as their bool
// parameters say, as a clip would. No animation is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<AnimationEvent> events = new List<AnimationEvent>();
        readonly List<Shown> shown = new List<Shown>();

        class Shown
        {
            public string parameter;
            public GameObject target;
            public bool whileTrue;
        }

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

        /// <summary>
        /// The scene's clip: while the bool parameter is true, the object is shown (whileTrue) or
        /// hidden; otherwise the other way round.
        /// </summary>
        public void AddShown(string parameter, GameObject target, bool whileTrue)
        {
            shown.Add(new Shown { parameter = parameter, target = target, whileTrue = whileTrue });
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
            foreach (Shown s in shown)
                s.target.SetActive(GetBool(s.parameter) == s.whileTrue);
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
