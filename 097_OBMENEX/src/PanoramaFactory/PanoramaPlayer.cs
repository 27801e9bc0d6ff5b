/*
 * Base player as a MonoBehaviour. Play, Pause and Stop do nothing, and Length, Time and Volume
 * read 0 with setters that drop the value, unless a subclass overrides them.
 */
using UnityEngine;

namespace PanoramaFactory
{
    public class PanoramaPlayer : MonoBehaviour
    {
        public virtual void Play()
        {
        }
        public virtual void Pause()
        {
        }
        public virtual void Stop()
        {
        }

        public virtual long Length
        {
            get
            {
                return 0;
            }
        }
        public virtual long Time
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        public virtual int Volume
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
    }
}
