/*
 * Attaches an AIAnim component to a character object and passes count-limited or time-limited
 * animation requests to the AIAnim on the character that AICharacterManager returns for
 * CharacterType.None. The shared instance is created on first access.
 */
using HDAvatarEditer;
using UnityEngine;
using UnityEngine.UI;

namespace EBookWindow
{
    public class AIAnimManager
    {
        static AIAnimManager instance;
        public static AIAnimManager Instance
        {
            get { if (instance == null) { instance = new AIAnimManager(); }return instance; }
        }

        public void AddAIAnim(GameObject target, CharacterData data)
        {
            if (target == null || data == null)
            {
                return;
            }
            AIAnim anim = target.AddComponent<AIAnim>();
            if (anim != null)
            {
                anim.Init(data);
            }
        }

        /// <summary>
        /// Returns false, without calling callBack, when there is no current character or it
        /// carries no AIAnim; true only means the request was handed over.
        /// </summary>
        public bool PlayAnimOnCount(AnimType animType, int count, OnPlayOnCountFinished callBack)
        {
            AIAnim anim = GetCurrentCharacterAnim();
            if (anim != null)
            {
                anim.PlayAnimOnCount(animType, count, callBack);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike PlayAnimOnCount, this gives the caller no sign when nothing plays.
        /// </summary>
        public void PlayAnimOnTime(AnimType animType, float time, OnPlayOnTimeFinished callBack)
        {
            AIAnim anim = GetCurrentCharacterAnim();
            if (anim != null)
            {
                anim.PlayAnimOnTime(animType, time, callBack);
            }
        }

        AIAnim GetCurrentCharacterAnim()
        {
            // The first lookup only guards against a missing character before GetComponent is
            // called.
            if(AICharacterManager.Instance.GetCharacter(CharacterType.None) == null)
            {
                return null;
            }
            return AICharacterManager.Instance.GetCharacter(CharacterType.None).GetComponent<AIAnim>();
        }
    }
}
