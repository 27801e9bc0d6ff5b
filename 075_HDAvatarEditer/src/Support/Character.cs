using System;
using System.Collections.Generic;
using HDAvartarModule;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>How far a role's load has come (0 to 1) and whether it is over.</summary>
    public class Progress
    {
        public float Value;
        public bool IsDone;
        public bool IsSuccess;
        public List<string> Errors = new List<string>();
    }

    /// <summary>
    /// The lip sync of a part that accepts one (the head): plays the role's voice on the role's voice source and moves
    /// the mouth with it (the stand-in has no mouth shapes to move).
    /// </summary>
    public class LipSynInterface : MonoBehaviour
    {
        public AudioSource Source;

        /// <summary>Plays the clip from its start (null: stops the voice).</summary>
        public void ChanghAudioSource(AudioClip clip)
        {
            if (Source == null)
                Source = gameObject.GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
            Source.clip = clip;
            if (clip != null)
                Source.Play();
            else
                Source.Stop();
        }
    }

    /// <summary>
    /// A role built from its description (CharacterFactory.LoadRole): the resources it names are fetched, its modifier
    /// datas loaded and the skeleton, parts and skin colour applied; then the callback gets the role.
    /// </summary>
    public class Character : CharacterBase
    {
        AudioSource m_Voice;

        /// <summary>Builds the role described by the file at resource id fileguid (fetched through the resource manager).</summary>
        public Progress CreateCharacterRole(ResId fileguid, int lod, bool isSupportEdit, OnCreateCharacterFinished callback)
        {
            var progress = new Progress();
            HDModuleHandle.ResMgr.LoadResByGuid(fileguid, CharacterStyle, lod, result =>
            {
                if (!string.IsNullOrEmpty(result.error))
                {
                    Fail(progress, callback, result.error);
                    return;
                }
                Create(progress, result.CachePath, null, lod, isSupportEdit, callback);
            });
            return progress;
        }

        /// <summary>Builds the role described by a local role XML file.</summary>
        public Progress CreateCharacterRole(string xmlPath, int lod, bool isSupportEdit, OnCreateCharacterFinished callback)
        {
            var progress = new Progress();
            Create(progress, xmlPath, null, lod, isSupportEdit, callback);
            return progress;
        }

        /// <summary>Builds the role a description in memory describes.</summary>
        public Progress CreateCharacterRole(CharacterInfo info, int lod, bool isSupportEdit, OnCreateCharacterFinished callback)
        {
            var progress = new Progress();
            Create(progress, null, info, lod, isSupportEdit, callback);
            return progress;
        }

        void Create(Progress progress, string xmlPath, CharacterInfo info, int lod, bool isSupportEdit, OnCreateCharacterFinished callback)
        {
            if (info == null)
            {
                info = new CharacterInfo();
                string err = CharacterInfo.DeserializeCharacterInfo(xmlPath, ref info);
                if (!string.IsNullOrEmpty(err))
                {
                    Fail(progress, callback, err);
                    return;
                }
            }
            string roleName = CharacterSerializedata.RoleName;
            CharacterSerializedata = info;
            if (string.IsNullOrEmpty(info.RoleName))
                info.RoleName = roleName;
            if (!string.IsNullOrEmpty(info.RoleStyle))
                CharacterStyle = info.RoleStyle;
            CharacterLodLevel = lod;
            IsSupportEdit = isSupportEdit;
            HDModuleHandle.ResMgr.LoadRoleStyle(CharacterStyle, () => Build(progress, info, callback));
        }

        /// <summary>Builds the role once its style's resources are there.</summary>
        void Build(Progress progress, CharacterInfo info, OnCreateCharacterFinished callback)
        {
            if (AvatarRole == null)
                AvatarRole = RetargetAvatar.Create(this);
            Data.ClearGroupData();

            var errors = progress.Errors;
            progress.Value = 0.1f;
            LoadRoleResInfo(info.ResInfoList, () =>
            {
                progress.Value = 0.5f;
                CombineResinfos(() =>
                {
                    progress.Value = 0.8f;
                    if (errors.Count > 0)
                    {
                        Fail(progress, callback, null);
                        return;
                    }
                    CombinePartsMesh(true, true);
                    ChangeRoleShaderToLocal();
                    progress.Value = 1;
                    progress.IsDone = true;
                    progress.IsSuccess = true;
                    if (callback != null)
                        callback(true, this, errors);
                }, errors);
            }, errors);
        }

        static void Fail(Progress progress, OnCreateCharacterFinished callback, string error)
        {
            if (error != null)
                progress.Errors.Add(error);
            progress.IsDone = true;
            if (callback != null)
                callback(false, null, progress.Errors);
        }

        /// <summary>Hands the voice to the lip sync of the parts that accept one; they play it on the role's voice source.</summary>
        public void AddLipSyc(int layer, AudioClip clip)
        {
            if (m_Voice == null)
                m_Voice = gameObject.GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
            if (AvatarRole == null)
                return;
            foreach (var part in AvatarRole.QueryParts(d => d.isAcceptLipSync))
            {
                var lipsync = part.GetComponentInChildren<LipSynInterface>() ?? part.AddComponent<LipSynInterface>();
                lipsync.Source = m_Voice;
                lipsync.ChanghAudioSource(clip);
            }
        }

        public void PauseAudio()
        {
            if (m_Voice != null)
                m_Voice.Pause();
        }
    }
}
