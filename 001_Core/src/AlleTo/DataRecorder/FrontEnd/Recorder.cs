using System.Collections.Generic;
using UnityEngine;

namespace AlleTo.DataRecorder.FrontEnd
{
    /// <summary>
    /// Keeps the objects of a recording at the indices its frame properties address them by.
    /// </summary>
    public class Recorder
    {
        private static Recorder instance;

        private readonly List<Transform> objects = new List<Transform>();

        public static Recorder Instance
        {
            get { return instance ?? (instance = new Recorder()); }
        }

        /// <summary>
        /// Puts the object at the index, growing the list as needed. Playback passes false for
        /// record, the only use kept here.
        /// </summary>
        public void AddObjectAtPosition(int index, Transform target, bool record)
        {
            while (objects.Count <= index)
            {
                objects.Add(null);
            }
            objects[index] = target;
        }
    }
}
