/*
 * Opens the note-edit dialog for an annotation and turns the dialog's save, delete and cancel
 * actions into this singleton's addAnno, updateAnno, deleteAnno, saveAnno and clickCancel events.
 * OpenNoteEditor stores the annotation's guid in mCurGuid, and the delete-confirm handler reads it
 * later, so a delete acts on the most recently opened note. Saving writes the new text into every
 * content entry. It then raises add or update depending on whether any entry was empty before the
 * write.
 */
using AnnotationService;
using AnnotationService.AnnotationService;
using com.ndb.poco;
using EBookConvertPlugin;
using EBookConvertPlugin.sqlData;
using NDPluginsKit;
using NDPluginsKit.UIConst;
using NDPluginsKit.UISystem;
using note;
using NotePlugin.Scripts;
using UnityEngine;

namespace annotation
{
    public class NoteMgr
    {
        public static readonly NoteMgr Instance = new NoteMgr();


        /// <summary>
        /// Guid of the annotation last passed to OpenNoteEditor; the delete confirmation uses it to
        /// remove the note button and to report the deletion.
        /// </summary>
        private string mCurGuid;

        public event System.Action<EAnnotation> addAnno;

        public event System.Action<EAnnotation> updateAnno;

        public event System.Action<string> deleteAnno;

        public event System.Action saveAnno;
        public event System.Action clickCancel;


        public void OpenNoteEditor(EAnnotation anno)
        {
            // Returns before any dialog opens when the annotation, its content list or its guid is
            // missing, so mCurGuid keeps its previous value.
            if (anno == null || anno.listContent == null || string.IsNullOrEmpty(anno.guid))
            {
                return;
            }
            this.mCurGuid = anno.guid;
            // Expects the first content entry to be an ENoteContent; its text prefills the editor.
            ENoteContent noteContent = anno.listContent[0] as ENoteContent;
            DlgEditNote dlgEditNote = FrameworkUIManager.GetInstance().OpenWnd<DlgEditNote>(false) as DlgEditNote;
            if (dlgEditNote)
            {
                dlgEditNote.OnNoteSave += delegate (string strContent)
                {
                    this.OnEditNoteSave(anno, strContent);
                };
                string strSelectedContent = EAnnoMain.Instance.GetAnnoContent(anno);
                dlgEditNote.SetSelectedContent(strSelectedContent);
                dlgEditNote.SetNoteContent(noteContent.content);
                dlgEditNote.OnNoteDelete += this.OnOnNoteDelete;
                dlgEditNote.clickNoteCancel += this.OnNoteCancel;
            }
        }

        private void OnEditNoteSave(EAnnotation anno, string strContent)
        {
            bool isAdd = false;
          
            foreach (EAnnotationContent content in anno.listContent)
            {
                ENoteContent noteContent = content as ENoteContent;
                // An empty text before the overwrite marks a new note. A note whose only entry
                // held "" raises addAnno, and one that held "old text" raises updateAnno.
                if (string.IsNullOrEmpty(noteContent.content))
                {
                    isAdd = true;
                }
                noteContent.content = strContent;
            }

            if (isAdd)
            {
                if (this.addAnno != null)
                {
                    this.addAnno(anno);
                }
            }
            else if (this.updateAnno != null)
            {
                this.updateAnno(anno);
            }

            // saveAnno is raised after either the add or the update branch.
            if (this.saveAnno != null)
            {
                this.saveAnno();
            }
        }

        private void OnOnNoteDelete()
        {
            DlgNoteDelConfirm dlgNoteDelConfirm = FrameworkUIManager.GetInstance().OpenWnd<DlgNoteDelConfirm>(false) as DlgNoteDelConfirm;
            if (dlgNoteDelConfirm)
            {
                dlgNoteDelConfirm.clickOnDelete += delegate ()
                {
                    // Closes the editor first, then removes the on-page note button and raises
                    // deleteAnno with the stored guid.
                    FrameworkUIManager.GetInstance().CloseWnd<DlgEditNote>();
                    NoteSignMgr.Instance.DeleteNoteButton(this.mCurGuid);
                    if (this.deleteAnno != null)
                    {
                        this.deleteAnno(this.mCurGuid);
                    }
                };
            }
        }
        private void OnNoteCancel()
        {
            if (this.clickCancel != null)
            {
                this.clickCancel();
            }
        }
    }
}
