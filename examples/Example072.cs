using System.Collections.Generic;
using System.Linq;
using AISupport;
using AISupportPlugin;
using UnityEngine;

namespace Examples
{
    // mono out/UnityPlayer.exe --load AISupportPlugin --start Examples.Example072 [VOICE]
    // The caller's part of 072's assistant: listens for the recognised semantics (each printed) and answers by reading
    // back what it understood (intent and slots) with AIAssistant.Speak (TTS voice VOICE, 0 if none) on its own
    // AudioSource, printing the speech's begin, clip, finish or error.
    public class Example072 : MonoBehaviour
    {
        private AudioSource _source;
        private int _voice;
        private bool _playing;

        private void Start()
        {
            var args = System.Environment.GetCommandLineArgs();
            int at = System.Array.IndexOf(args, GetType().FullName);
            if (at >= 0 && at + 1 < args.Length) int.TryParse(args[at + 1], out _voice);
            _source = gameObject.AddComponent<AudioSource>();
            AIAssistant.Instance.RegisterMessageListener(OnSemantics);
        }

        private void OnSemantics(List<AISemantic> semantics)
        {
            foreach (AISemantic semantic in semantics)
            {
                string slots = string.Join(" ", (semantic.slots ?? new List<AISlot>()).Select(s => s.normValue).ToArray());
                Debug.Log("semantic: intent " + semantic.intent + ", slots [" + slots + "]");
                AIAssistant.Instance.Speak(_source, (semantic.intent + " " + slots).Trim(), _voice,
                    content => Debug.Log("speak: " + content),
                    () => Debug.Log("speech finished at " + Time.time.ToString("0.00") + " s"),
                    error => Debug.Log("speech error: " + error));
            }
        }

        private void Update()
        {
            if (_source.isPlaying == _playing) return;
            _playing = _source.isPlaying;
            if (_playing) Debug.Log("playing " + _source.clip.length.ToString("0.00") + " s of answer at " + Time.time.ToString("0.00") + " s");
            else Debug.Log("answer played out at " + Time.time.ToString("0.00") + " s");
        }

        private void OnDestroy()
        {
            AIAssistant.Instance.RemoveMessageListener(OnSemantics);
        }
    }
}
