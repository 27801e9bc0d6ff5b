/*
 * Drives a search dialog. The search button passes the typed text and this panel's parent to
 * PediaSearchManager.ShowPediaSearchResultPanel. The close button only deactivates the panel, and
 * destroying it clears the manager's pediaSearchPanelObj reference.
 */
using ND.Plugins.Kit;
using UnityEngine;
using UnityEngine.UI;

namespace PediaSearch
{
    public class PediaSearchPanel : MonoBehaviour
    {
        private InputField searchInput;

        private void Awake()
        {
            Transform transBackground = transform.Find("Background");

            transBackground.Find("ButtonSearch").GetComponent<Button>().onClick.AddListener(OnClickSearch);
            transform.Find("ButtonClose").GetComponent<Button>().onClick.AddListener(OnClickClose);

            // The 32-character cap is applied only when an InputField component is found.
            searchInput = transBackground.Find("InputField").GetComponent<InputField>();
            if (searchInput != null)
                searchInput.characterLimit = 32;
        }


        /// <summary>
        /// Needs Awake to have run first; it only fills the field and does not start a search.
        /// </summary>
        public void SetSearchWords(string content)
        {
            searchInput.text = content;
        }

        private void OnClickSearch()
        {
            PediaSearchManager.ShowPediaSearchResultPanel(transform.parent,searchInput.text);
        }

        private void OnClickClose()
        {
            // Deactivation keeps the object alive, so pediaSearchPanelObj stays set until it is
            // destroyed.
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            PediaSearchManager.pediaSearchPanelObj = null;
        }

    }
}
