/*
 * Replays one recorded change onto a Transform from a compact string form. Each instance holds a
 * type code t, a payload string p and an object index i. Apply casts t to PropertyType and
 * dispatches to a handler. Each handler parses p with StringUtil or by splitting it on ':', then
 * either writes the Transform directly or forwards a value to it through SendMessage. The
 * Instantiate case instead creates a new object from Resources and registers it with
 * Recorder.Instance under index i.
 */
using UnityEngine;
using AlleTo.Utils;
using AlleTo.DataRecorder.FrontEnd;

namespace AlleTo.DataRecorder.BackEnd
{
    public class FrameProperty
    {
        /// <summary>
        /// The members use their implicit ordinals, which is what t stores, so reordering or
        /// inserting members changes the meaning of every t value already created.
        /// </summary>
        public enum PropertyType
        {
            Location,
            LocalLocation,
            Position2D,
            Position3D,
            Rotation,
            Instantiate,
            FunctionCall,
            Integer,
            Float,
            String,
            Boolean,
            Vector2,
            Vector3,
            Vector3AndString,
            Vector3AndInt
        }

        public string p;
        public int i;
        public int t;

        //Parameterless constructor for serialization
        public FrameProperty() { }

        public FrameProperty(int _type, string _property, int _objectIndex)
        {
            p = _property;
            i = _objectIndex;
            t = _type;
        }

        public void Apply(Transform target)
        {
            // LocalLocation and any t outside the listed cases match nothing, so the call does
            // nothing; Vector3AndInt shares the Vector3AndString handler.
            switch ((PropertyType)t)
            {
                case PropertyType.Location:
                    ApplyLocation(target);
                    break;
                case PropertyType.Position2D:
                    ApplyPosition2D(target);
                    break;
                case PropertyType.Position3D:
                    ApplyPosition3D(target);
                    break;
                case PropertyType.Rotation:
                    ApplyRotation(target);
                    break;
                case PropertyType.Instantiate:
                    ApplyInstantiate(target);
                    break;
                case PropertyType.FunctionCall:
                    ApplyFunctionCall(target);
                    break;
                case PropertyType.Integer:
                    ApplyInteger(target);
                    break;
                case PropertyType.Float:
                    ApplyFloat(target);
                    break;
                case PropertyType.String:
                    ApplyString(target);
                    break;
                case PropertyType.Boolean:
                    ApplyBoolean(target);
                    break;
                case PropertyType.Vector2:
                    ApplyVector2(target);
                    break;
                case PropertyType.Vector3:
                    ApplyVector3(target);
                    break;
                case PropertyType.Vector3AndString:
                case PropertyType.Vector3AndInt:
                    ApplyVector3AndString(target);
                    break;
            }
        }

        private void ApplyLocation(Transform target)
        {
            bool isLocal = false;
            Vector3 pos = Vector3.zero;
            Vector3 rot = Vector3.zero;
            StringUtil.ParseLocation(p, ref isLocal, ref pos, ref rot);

            // Only the upper bound is checked: a position with any component above 2000 is logged
            // with the target's name, and neither position nor rotation is applied.
            if(pos.x > 2000 || pos.y > 2000 || pos.z > 2000)
            {
                Debug.Log("ERROR: " + pos + " ::: " + rot + " ::: " + target.name);
                return;
            }

            // isLocal is set by the parser from p and decides between local and world space, and
            // the rotation is written in the same space as the position.
            if (isLocal)
            {
                target.localPosition = pos;
                target.localEulerAngles = rot;
            }
            else
            {
                target.position = pos;
                target.eulerAngles = rot;
            }
        }

        private void ApplyPosition2D(Transform target)
        {
            // The Vector2 result converts implicitly to a world position with z set to 0.
            target.position = StringUtil.ParseVector2(p);
        }

        private void ApplyPosition3D(Transform target)
        {
            bool isLocal = false;
            Vector3 result = Vector3.zero;
            StringUtil.ParsePosition3D(p, ref isLocal, ref result);

            if (isLocal)
            {
                target.localPosition = result;
            }
            else
            {
                target.position = result;
            }
        }

        private void ApplyRotation(Transform target)
        {
            bool isLocal = false;
            Vector3 result = Vector3.zero;
            // Rotation payloads share the flag-plus-vector format with Position3D, so the same
            // parser yields the Euler angles.
            StringUtil.ParsePosition3D(p, ref isLocal, ref result);

            if (isLocal)
            {
                target.localEulerAngles = result;
            }
            else
            {
                target.eulerAngles = result;
            }
        }

        private void ApplyInstantiate(Transform target)
        {
            // Expected layout is resourcePath:isLocal:position:eulerAngles; fewer than four
            // segments throws IndexOutOfRangeException, and a path Resources.Load cannot find
            // makes Instantiate throw.
            string[] segments = p.Split(':');

            Transform go = ((GameObject)GameObject.Instantiate(Resources.Load(segments[0]))).transform;
            if (StringUtil.ParseBool(segments[1]))
            {
                go.localPosition = StringUtil.ParseVector3(segments[2]);
                go.localEulerAngles = StringUtil.ParseVector3(segments[3]);
            }
            else
            {
                go.position = StringUtil.ParseVector3(segments[2]);
                go.eulerAngles = StringUtil.ParseVector3(segments[3]);
            }
            // SetIndex is sent before the object is registered under the same index i with
            // Recorder.Instance.
            go.SendMessage("SetIndex", i);

            Recorder.Instance.AddObjectAtPosition(i, go, false);
        }

        private void ApplyFunctionCall(Transform target)
        {
            // Here p is the whole method name, sent without an argument.
            target.SendMessage(p);
        }

        private void ApplyInteger(Transform target)
        {
            // Typed payloads are methodName:value; a missing ':' throws IndexOutOfRangeException
            // and non-numeric text makes int.Parse throw FormatException.
            string[] args = p.Split(':');
            target.SendMessage(args[0], int.Parse(args[1]));
        }

        private void ApplyFloat(Transform target)
        {
            string[] args = p.Split(':');
            // float.Parse uses the current culture, so the decimal separator in p must match it.
            target.SendMessage(args[0], float.Parse(args[1]));
        }

        private void ApplyString(Transform target)
        {
            string[] args = p.Split(':');
            target.SendMessage(args[0], args[1]);
        }

        private void ApplyBoolean(Transform target)
        {
            string[] args = p.Split(':');
            target.SendMessage(args[0], StringUtil.ParseBool(args[1]));
        }

        private void ApplyVector2(Transform target)
        {
            string[] args = p.Split(':');
            target.SendMessage(args[0], StringUtil.ParseVector2(args[1]));
        }

        private void ApplyVector3(Transform target)
        {
            // This is the only handler that checks the target; a destroyed or missing Transform is
            // skipped instead of throwing.
            if (target)
            {
                string[] args = p.Split(':');
                target.SendMessage(args[0], StringUtil.ParseVector3(args[1]));
            }
        }

        private void ApplyVector3AndString(Transform target)
        {
            string[] args = p.Split(':');
            // Three segments are expected; the second and third are rejoined with ':' and
            // delivered as one string, which also serves Vector3AndInt payloads.
            target.SendMessage(args[0], args[1] + ":" + args[2]);
        }
    }
}
