using System.Collections.Generic;
using UnityEngine.Events;

namespace RalvoRo.LabEvent
{
    /// <summary>The channels the lab's modules talk on.</summary>
    public enum MsgChannel
    {
        UI,
        LabAction,
        Sim,
        Bridge,
        Trainer,
    }

    /// <summary>Marks a class that sends lab messages (through the extension methods of MsgExtension).</summary>
    public interface IMsgSender
    {
    }

    /// <summary>Marks a class that registers for lab messages (through the extension methods of MsgExtension).</summary>
    public interface IMsgReceiver
    {
    }

    /// <summary>
    /// Delivers a message to every receiver registered for its channel and name, in the order they registered;
    /// a handler gets the message name and the message.
    /// </summary>
    public class MsgDispatcher<T>
    {
        private static MsgDispatcher<T> _instance;
        public static MsgDispatcher<T> Instance
        {
            get { return _instance ?? (_instance = new MsgDispatcher<T>()); }
        }

        private class Handler
        {
            public IMsgReceiver receiver;
            public UnityAction<string, T> callback;
        }

        private readonly Dictionary<MsgChannel, Dictionary<string, List<Handler>>> handlers =
            new Dictionary<MsgChannel, Dictionary<string, List<Handler>>>();

        private List<Handler> GetList(MsgChannel channel, string msgName)
        {
            Dictionary<string, List<Handler>> byName;
            if (!handlers.TryGetValue(channel, out byName))
            {
                handlers[channel] = byName = new Dictionary<string, List<Handler>>();
            }
            List<Handler> list;
            if (!byName.TryGetValue(msgName, out list))
            {
                byName[msgName] = list = new List<Handler>();
            }
            return list;
        }

        public void RegisterMsgByChannel(MsgChannel channel, IMsgReceiver receiver, string msgName, UnityAction<string, T> callback)
        {
            if (string.IsNullOrEmpty(msgName) || callback == null) return;
            var list = GetList(channel, msgName);
            if (list.Exists(h => h.receiver == receiver && h.callback == callback)) return;
            list.Add(new Handler { receiver = receiver, callback = callback });
        }

        /// <summary>Removes the receiver's handlers of the name (all of them when callback is null).</summary>
        public void UnRegisterMsgByChannel(MsgChannel channel, IMsgReceiver receiver, string msgName, UnityAction<string, T> callback = null)
        {
            GetList(channel, msgName).RemoveAll(h => h.receiver == receiver && (callback == null || h.callback == callback));
        }

        public void SendMsgByChannel(MsgChannel channel, string msgName, T msg)
        {
            if (string.IsNullOrEmpty(msgName)) return;
            foreach (var h in GetList(channel, msgName).ToArray())
            {
                h.callback(msgName, msg);
            }
        }
    }

    /// <summary>The sending and registering calls of senders and receivers (object messages).</summary>
    public static class MsgExtension
    {
        public static void SendMsgByChannel(this IMsgSender sender, MsgChannel channel, string msgName, object msg = null)
        {
            MsgDispatcher<object>.Instance.SendMsgByChannel(channel, msgName, msg);
        }

        public static void SendMsgLabAction(this IMsgSender sender, string msgName, object msg = null)
        {
            sender.SendMsgByChannel(MsgChannel.LabAction, msgName, msg);
        }

        public static void RegisterMsgByChannel(this IMsgReceiver receiver, MsgChannel channel, string msgName, UnityAction<string, object> callback)
        {
            MsgDispatcher<object>.Instance.RegisterMsgByChannel(channel, receiver, msgName, callback);
        }

        public static void RegisterMsgLabAction(this IMsgReceiver receiver, string msgName, UnityAction<string, object> callback)
        {
            receiver.RegisterMsgByChannel(MsgChannel.LabAction, msgName, callback);
        }

        public static void UnRegisterMsgLabAction(this IMsgReceiver receiver, string msgName)
        {
            MsgDispatcher<object>.Instance.UnRegisterMsgByChannel(MsgChannel.LabAction, receiver, msgName);
        }
    }
}
