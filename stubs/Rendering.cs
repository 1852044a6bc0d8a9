// Stand-in for the engine's renderers, sprites, materials, particles, 2D lights and camera package (state only, nothing is drawn), written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's sprites, materials, renderers, particles, 2D lights and Cinemachine cameras
    /// as plain state, and nothing is drawn.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }

        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                _floats = new Dictionary<string, float>(source._floats);
            }
        }

        public void SetFloat(string property, float value) => _floats[property] = value;
        public float GetFloat(string property) => _floats.TryGetValue(property, out float v) ? v : 0;
    }

    public class AudioClip : Object
    {
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
        [SerializeField] Material _material;
        [NonSerialized] bool _own;

        public Material sharedMaterial
        {
            get => _material;
            set
            {
                _material = value;
                _own = false;
            }
        }

        // The renderer's own copy, made on first use.
        public Material material
        {
            get
            {
                if (!_own)
                {
                    _material = new Material(_material);
                    _own = true;
                }
                return _material;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>
        /// These bounds are always centred on the origin and flat in z, unlike Unity, whose
        /// renderer bounds are centred on the sprite's world position.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = sprite != null ? sprite.size : Vector2.zero;
                Vector3 scale = transform.lossyScale;
                return new Bounds { size = new Vector3(MathF.Abs(size.x * scale.x), MathF.Abs(size.y * scale.y), 0) };
            }
        }
    }

    public class SpriteMask : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] _positions = Array.Empty<Vector3>();

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
    }

    public class Canvas : Behaviour
    {
    }

    // Particles in world space that move by their velocity each frame; Play and Stop only switch the state.
    public class ParticleSystem : Component
    {
        [SerializeField] int _maxParticles = 1000;
        [NonSerialized] readonly List<Particle> _particles = new List<Particle>();
        [NonSerialized] bool _playing;

        public bool isPlaying => _playing;
        public bool isEmitting => _playing;
        public int particleCount => _particles.Count;
        public MainModule main => new MainModule(this);
        public void Play() => _playing = true;
        public void Stop() => _playing = false;
        public void Clear() => _particles.Clear();

        /// <summary>
        /// Emitted particles keep only a position and a velocity and never expire, unlike Unity,
        /// where each particle dies once its start lifetime has passed.
        /// </summary>
        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count && _particles.Count < _maxParticles; i++)
            {
                _particles.Add(new Particle { position = emitParams.position, velocity = emitParams.velocity });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, _particles.Count);
            _particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles.Clear();
            for (int i = 0; i < size && i < _maxParticles; i++)
            {
                _particles.Add(particles[i]);
            }
        }

        internal static void SimulateAll(float dt)
        {
            foreach (ParticleSystem system in Engine.Live<ParticleSystem>())
            {
                List<Particle> list = system._particles;
                for (int i = 0; i < list.Count; i++)
                {
                    Particle p = list[i];
                    p.position += p.velocity * dt;
                    list[i] = p;
                }
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public int maxParticles => _system._maxParticles;
        }

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public Vector3 totalVelocity => velocity;
        }

        public struct EmitParams
        {
            public Vector3 position;
            public Vector3 velocity;
            public float startSize;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Color color = Color.white;
        public Sprite lightCookieSprite;
    }
}

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : Behaviour
    {
        public int Priority = 10;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
    }

    // Nothing shakes; the impulses given are counted.
    public class CinemachineImpulseSource : Behaviour
    {
        [field: NonSerialized] public int ImpulseCount { get; private set; }
        public void GenerateImpulse() => ImpulseCount++;
    }
}
