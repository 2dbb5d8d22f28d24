// Stand-in for the engine's Animator and ParticleSystem: they keep the parameters and switches scripts set; nothing animates or emits.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            return ints.TryGetValue(name, out int value) ? value : 0;
        }

        /// <summary>
        /// Does nothing here; the engine would switch the animator to the named state.
        /// </summary>
        public void Play(string stateName)
        {
        }
    }

    public class ParticleSystem : Component
    {
        private bool emissionEnabled = true;

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.emissionEnabled;
                set => system.emissionEnabled = value;
            }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
