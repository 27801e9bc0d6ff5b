/*
 * Keeps only the finger given at construction: Apply scans incoming touches and returns a prebuilt
 * one-finger list if that finger is present, otherwise an empty list.
 */
using SRInputDeviceLib;
using System.Collections.Generic;
using UnityEngine;

namespace MinoLix.InputModule
{
    public class SingleFingerFilter : ITouchFilter
    {
        private SRTouch finger;
        public SRTouch Finger { get { return finger; } }

		/// <summary>
		/// Built once and returned on every match, so callers share this same list instance.
		/// </summary>
		private SRFingerList fingerList = new SRFingerList();
		private SRFingerList emptyList = new SRFingerList();

		public SingleFingerFilter(SRTouch finger)
        {
            this.finger = finger;
			fingerList.AddTouch(finger);
        }

		public ISRFingerList Apply(ISRFingerList touches)
        {
			foreach (SRTouch touch in (IEnumerable<SRTouch>)touches)
			{
				if (touch == Finger)
					return fingerList;
			}
            return emptyList;
        }
    }
}
