/*
 * Applies a JSON object to an existing AudioPlayerControl. The shared ControlMap pass runs first;
 * then each key that is present either sets a scalar or enum property or is passed to the map for
 * its child part, such as an image, text, button, progress, volume or audio asset. The keys fall
 * into a full layout group, a lite group, a simple group and the player settings. Every group is
 * read on every call, whatever the style mode. Finally, a control that is not flagged as 3dp gets
 * OnDeserialized, after all values are set.
 */
using Common._3dpControl;
using SimpleJSON;
using System;
using Autofac;
using AudioPlayerControl;
using MeldeLor.UI;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(AudioPlayerControl.AudioPlayerControl))]
    public class AudioPlayerControlMap : ControlMap
    {
        #region IMap

        /// <summary>
        /// JSON key names for the child parts; each constant's text equals its own name, and these
        /// strings are the keys the document must use.
        /// </summary>
        public const string LeftControl = "LeftControl";
        public const string MidControl = "MidControl";
        public const string RightControl = "RightControl";
        public const string TitleControl = "TitleControl";
        public const string CurrTimeControl = "CurrTimeControl";
        public const string SepControl = "SepControl";
        public const string TotalTimeControl = "TotalTimeControl";
        public const string BtnPlayControl = "BtnPlayControl";
        public const string BtnPauseControl = "BtnPauseControl";
        public const string BtnVolumeControl = "BtnVolumeControl";

        public const string LiteLeftControl = "LiteLeftControl";
        public const string LiteRightControl = "LiteRightControl";
        public const string BtnLitePlayControl = "BtnLitePlayControl";
        public const string LiteTitleControl = "LiteTitleControl";
        public const string LiteTimeControl = "LiteTimeControl";

        public const string SimpleBackgroundControl = "SimpleBackgroundControl";
        public const string SimpleVolumeControl = "SimpleVolumeControl";

        public const string ProgressControl = "ProgressControl";

        public const string VolumeControl = "VolumeControl";


        /// <summary>
        /// Keys for player settings; PopulateObject applies these after all child parts.
        /// </summary>
        public const string AudioPlayerStyleMode = "AudioPlayerStyleMode";
        public const string Audio = "Audio";
        public const string IsLoop = "IsLoop";
        public const string IsAutoPlay = "IsAutoPlay";
        public const string Volume = "Volume";
        

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            // The base pass runs before the object-type check below, so the base sees the node
            // even when the rest of this method returns early at that check.
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;
            AudioPlayerControl.AudioPlayerControl audioPlayerControl = obj as AudioPlayerControl.AudioPlayerControl;
            JSONObject jO = (JSONObject)jsonNode;
            // Each child map changes the existing part in place and its result is discarded, so
            // the part must already be set on the control; keys that are not present leave their
            // part unchanged.
            if (jO.HasKey(LeftControl)) new UnityImageMap().PopulateObject(audioPlayerControl.LeftControl, jO[LeftControl]);
            if (jO.HasKey(MidControl)) new UnityImageMap().PopulateObject(audioPlayerControl.MidControl, jO[MidControl]);
            if (jO.HasKey(RightControl)) new UnityImageMap().PopulateObject(audioPlayerControl.RightControl, jO[RightControl]);
            if (jO.HasKey(TitleControl)) new UnityTextMap().PopulateObject(audioPlayerControl.TitleControl, jO[TitleControl]);
            if (jO.HasKey(CurrTimeControl)) new UnityTextMap().PopulateObject(audioPlayerControl.CurrTimeControl, jO[CurrTimeControl]);
            if (jO.HasKey(SepControl)) new UnityTextMap().PopulateObject(audioPlayerControl.SepControl, jO[SepControl]);
            if (jO.HasKey(TotalTimeControl)) new UnityTextMap().PopulateObject(audioPlayerControl.TotalTimeControl, jO[TotalTimeControl]);
            if (jO.HasKey(BtnPlayControl)) new UnityButtonMap().PopulateObject(audioPlayerControl.BtnPlayControl, jO[BtnPlayControl]);
            if (jO.HasKey(BtnPauseControl)) new UnityButtonMap().PopulateObject(audioPlayerControl.BtnPauseControl, jO[BtnPauseControl]);
            if (jO.HasKey(BtnVolumeControl)) new UnityButtonMap().PopulateObject(audioPlayerControl.BtnVolumeControl, jO[BtnVolumeControl]);

            if (jO.HasKey(LiteLeftControl)) new UnityImageMap().PopulateObject(audioPlayerControl.LiteLeftControl, jO[LiteLeftControl]);
            if (jO.HasKey(LiteRightControl)) new UnityImageMap().PopulateObject(audioPlayerControl.LiteRightControl, jO[LiteRightControl]);
            if (jO.HasKey(BtnLitePlayControl)) new UnityButtonMap().PopulateObject(audioPlayerControl.BtnLitePlayControl, jO[BtnLitePlayControl]);
            if (jO.HasKey(LiteTitleControl)) new UnityTextMap().PopulateObject(audioPlayerControl.LiteTitleControl, jO[LiteTitleControl]);
            if (jO.HasKey(LiteTimeControl)) new UnityTextMap().PopulateObject(audioPlayerControl.LiteTimeControl, jO[LiteTimeControl]);

            if (jO.HasKey(SimpleBackgroundControl)) new UnityImageMap().PopulateObject(audioPlayerControl.SimpleBackgroundControl, jO[SimpleBackgroundControl]);
            if (jO.HasKey(SimpleVolumeControl)) new UnityButtonMap().PopulateObject(audioPlayerControl.SimpleVolumeControl, jO[SimpleVolumeControl]);

            if (jO.HasKey(ProgressControl)) new PlayProgressControlMap().PopulateObject(audioPlayerControl.ProgressControl, jO[ProgressControl]);

            if (jO.HasKey(VolumeControl)) new VolumeControlMap().PopulateObject(audioPlayerControl.VolumeControl, jO[VolumeControl]);


            // Enum.Parse takes a member name, or a numeric string such as "1", and is
            // case-sensitive; an unknown name throws ArgumentException, which ends the method
            // before the remaining settings and OnDeserialized.
            if (jO.HasKey(AudioPlayerStyleMode)) audioPlayerControl.AudioPlayerStyleMode = (MeldeLor.UI.AudioPlayerStyleMode)Enum.Parse(typeof(MeldeLor.UI.AudioPlayerStyleMode), jO[AudioPlayerStyleMode].Value);
            if (jO.HasKey(Audio)) new AssetAudioMap().PopulateObject(audioPlayerControl.Audio, jO[Audio]);
            if (jO.HasKey(IsLoop)) audioPlayerControl.IsLoop = jO[IsLoop].AsBool;
            if (jO.HasKey(IsAutoPlay)) audioPlayerControl.IsAutoPlay = jO[IsAutoPlay].AsBool;
            // Volume is read as an int, so a fractional JSON number does not keep its fraction.
            if (jO.HasKey(Volume)) audioPlayerControl.Volume = jO[Volume].AsInt;

            Common._3dpControl.Control control =  obj as Common._3dpControl.Control;
            // OnDeserialized runs last, so it sees every value set above; it is skipped when obj
            // is not a Control or when Is3dpControl is true.
            if (control != null && !control.Is3dpControl) control.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
