// Part of the Unity engine stand-in: IMGUI's Event as the keyboard event queue that input fields drain with Event.PopEvent.
// Each frame, the keys pressed (Input.SimulateKeyPress) and the characters typed (Input.SimulateText) that frame become
// KeyDown events: first the keys, then one per character (a typed '\b' or line end as its key), as Unity queues them;
// modifiers are the keys held.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, ValidateCommand = 13, ExecuteCommand = 14, Used = 12, Ignore = 11 }

    [Flags]
    public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

    public sealed partial class Event
    {
        static readonly Queue<Event> s_Queue = new Queue<Event>();
        static int s_QueuedFrame = -1;

        public EventType type { get; set; }
        public EventType rawType { get { return type; } }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public EventModifiers modifiers { get; set; }
        public string commandName { get; set; }
        public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
        public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
        public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
        public void Use() { type = EventType.Used; }

        public Event() { }
        public Event(Event other) { CopyFrom(other); }

        void CopyFrom(Event other)
        {
            type = other.type; keyCode = other.keyCode; character = other.character; modifiers = other.modifiers; commandName = other.commandName;
        }

        /// <summary>Takes the next queued event of this frame into outEvent; false when none is left.</summary>
        public static bool PopEvent(Event outEvent)
        {
            FillForFrame();
            if (s_Queue.Count == 0) return false;
            outEvent.CopyFrom(s_Queue.Dequeue());
            return true;
        }

        public static int GetEventCount() { FillForFrame(); return s_Queue.Count; }

        static void FillForFrame()
        {
            if (s_QueuedFrame == Time.frameCount) return;
            s_QueuedFrame = Time.frameCount;
            s_Queue.Clear();
            var mods = EventModifiers.None;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) mods |= EventModifiers.Shift;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) mods |= EventModifiers.Control;
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) mods |= EventModifiers.Alt;
            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) mods |= EventModifiers.Command;
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Distinct())
            {
                if (key == KeyCode.None || key >= KeyCode.Mouse0 || !Input.GetKeyDown(key)) continue;
                char ch = key == KeyCode.Return || key == KeyCode.KeypadEnter ? '\n' : key == KeyCode.Tab ? '\t' : '\0';
                s_Queue.Enqueue(new Event { type = EventType.KeyDown, keyCode = key, character = ch, modifiers = mods });
            }
            foreach (char c in Input.inputString)
            {
                // A typed backspace or line end is its key (with '\n' as the line end's character).
                KeyCode key = c == '\b' ? KeyCode.Backspace : c == '\n' || c == '\r' ? KeyCode.Return : KeyCode.None;
                char ch = c == '\b' ? '\0' : c == '\r' ? '\n' : c;
                s_Queue.Enqueue(new Event { type = EventType.KeyDown, keyCode = key, character = ch, modifiers = mods });
            }
        }
    }
}
