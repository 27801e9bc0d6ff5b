/*
 * Holds one shared font adjustment value and font color for elements, created lazily on the first
 * GetInstance call and starting at zero and black.
 */
using UnityEngine;

namespace EpubFactory.Scripts.ElementObject {
    class ElementRegulator {
        /// <summary>
        /// Stays null until GetInstance first runs; every later call returns this same object.
        /// </summary>
        private static ElementRegulator mInstance;
        private int fontDValue;
        private Color fontColor = Color.black;

        private ElementRegulator()
        {
        }

        public static ElementRegulator GetInstance() {
            if(mInstance == null) {
                mInstance = new ElementRegulator();
            }
            return mInstance;
        }
        internal int FontDalue {
            get {
                return fontDValue;
            }
            set {
                fontDValue = value;
            }
        }

        internal Color FontColor {
            get {
                return fontColor;
            }

            set {
                fontColor = value;
            }
        }
    }
}
