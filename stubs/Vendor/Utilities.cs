// Stand-in for the vendor SDK's UI utilities: tweens, a pool of UI rows, the named-array attribute and term localization.
using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace LEGO.Core.Utilities
{
    /// <summary>
    /// Moves its transform from INITIAL_POS to FINAL_POS over DURATION seconds on an ease-in-out
    /// curve; a duration of 0 places it at once.
    /// </summary>
    public class CurveTween : MonoBehaviour
    {
        public enum MoveKey
        {
            INITIAL_POS,
            FINAL_POS,
            IS_LOCAL_POS,
            DURATION
        }

        private Vector3 _from;
        private Vector3 _to;
        private bool _local;
        private float _duration;
        private float _time;
        private bool _moving;

        public void Move(Dictionary<MoveKey, object> parameters)
        {
            _from = (Vector3)parameters[MoveKey.INITIAL_POS];
            _to = (Vector3)parameters[MoveKey.FINAL_POS];
            _local = (bool)parameters[MoveKey.IS_LOCAL_POS];
            _duration = (float)parameters[MoveKey.DURATION];
            _time = 0f;
            _moving = true;
            Advance(0f);
        }

        public void StopAllMovement()
        {
            _moving = false;
        }

        private void Update()
        {
            if (_moving)
            {
                Advance(Time.deltaTime);
            }
        }

        private void Advance(float deltaTime)
        {
            _time += deltaTime;
            float t = _duration > 0f ? Mathf.Clamp01(_time / _duration) : 1f;
            Vector3 position = _from + (_to - _from) * (t * t * (3f - 2f * t));
            if (_local)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
            _moving = t < 1f;
        }
    }

    /// <summary>
    /// Grows or shrinks its RectTransform's sizeDelta to FINAL_SIZE over DURATION seconds, then
    /// calls END_ACTION; a duration of 0 does both at once. A stopped tween does not call it.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class SizeTween : MonoBehaviour
    {
        public enum MoveKey
        {
            FINAL_SIZE,
            DURATION,
            END_ACTION
        }

        private Vector2 _from;
        private Vector2 _to;
        private float _duration;
        private float _time;
        private Action _endAction;
        private bool _expanding;

        public void Move(Dictionary<MoveKey, object> parameters)
        {
            _from = GetComponent<RectTransform>().sizeDelta;
            _to = (Vector2)parameters[MoveKey.FINAL_SIZE];
            _duration = (float)parameters[MoveKey.DURATION];
            object endAction;
            parameters.TryGetValue(MoveKey.END_ACTION, out endAction);
            _endAction = endAction as Action;
            _time = 0f;
            _expanding = true;
            Advance(0f);
        }

        public void StopExpanding()
        {
            _expanding = false;
        }

        private void Update()
        {
            if (_expanding)
            {
                Advance(Time.deltaTime);
            }
        }

        private void Advance(float deltaTime)
        {
            _time += deltaTime;
            float t = _duration > 0f ? Mathf.Clamp01(_time / _duration) : 1f;
            GetComponent<RectTransform>().sizeDelta = _from + (_to - _from) * t;
            if (t >= 1f)
            {
                _expanding = false;
                if (_endAction != null)
                {
                    _endAction();
                }
            }
        }
    }

    /// <summary>
    /// Makes size inactive copies of a prefab under parent; GetFirstAvailable hands out the first
    /// inactive one, and the caller switches it on. When all are in use a new copy is made.
    /// </summary>
    public class ObjectPool<T> where T : Component
    {
        private readonly T _prefab;
        private readonly RectTransform _parent;
        private readonly List<T> _objects = new List<T>();

        public ObjectPool(T prefab, RectTransform parent, int size)
        {
            _prefab = prefab;
            _parent = parent;
            for (int i = 0; i < size; i++)
            {
                Add();
            }
        }

        public T GetFirstAvailable()
        {
            foreach (T pooled in _objects)
            {
                if (!pooled.gameObject.activeSelf)
                {
                    return pooled;
                }
            }
            return Add();
        }

        private T Add()
        {
            T pooled = UnityEngine.Object.Instantiate(_prefab, _parent);
            pooled.gameObject.SetActive(false);
            _objects.Add(pooled);
            return pooled;
        }
    }
}

namespace LEGO.Core.Attributes
{
    /// <summary>
    /// Names the elements of an array field after the members of an enum, for the inspector.
    /// </summary>
    public class NamedArrayAttribute : PropertyAttribute
    {
        public NamedArrayAttribute(Type enumType)
        {
        }
    }
}

namespace LEGO.Core.Localization
{
    /// <summary>
    /// Shows a term's translation in the text on its own object.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public void SetTerm(string primary)
        {
            GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetTermTranslation(primary) ?? primary;
        }
    }

    public class LocalizationConfiguration : ScriptableObject
    {
        [Serializable]
        public class SupportedLocale
        {
            public string Locale;
            public Sprite Flag;
        }

        public SupportedLocale[] SupportedLocales = new SupportedLocale[0];
    }
}

namespace LEGO.Core
{
    public class LEGOFixedSettingsInstaller : ScriptableObject
    {
    }

    public class CoreConfiguration : ScriptableObject
    {
    }

    public class UiConfiguration : ScriptableObject
    {
    }

    public class ServicesConfiguration : ScriptableObject
    {
    }
}
