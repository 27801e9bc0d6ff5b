/*
 * One tappable category entry in the mobile book store. The view takes its Image and Button from
 * its own GameObject and its label from a bound child. A ClassifyItemPresenter holds the category
 * data and the click logic. The presenter sets the icon and name back through IClassifyItem, and
 * the view forwards button clicks to it.
 */
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;
using PublicResourcesPlugin.Scripts.View.Base;
using UnityEngine.UI;


namespace PublicResourcesPlugin.Scripts.View.Mobile
{
    public class ClassifyItem : BaseView, IClassifyItem
    {
        private Image imgIcon;
        private Text txtName;
        private Button btnClassify;
        private ClassifyItemPresenter classifyItemPresenter;


        /// <summary>
        /// The icon and the button sit on the item's root object, while the label is found by the
        /// bind name "Text".
        /// </summary>
        protected override void InitView(FrameworkUIBind uiBind)
        {
            imgIcon = gameObject.GetComponent<Image>();
            txtName = uiBind.GetComponent<Text>("Text");
            btnClassify = gameObject.GetComponent<Button>();
        }
        
        
        protected override void InitListener()
        {
            if (btnClassify)
            {
                btnClassify.onClick.AddListener(OnClassifyClick);
            }
        }


        protected override void InitPresenter()
        {
            if (classifyItemPresenter==null)
            {
                classifyItemPresenter = new ClassifyItemPresenter(this, gameObject);
            }
        }
        


        /// <summary>
        /// Creates the presenter on demand, so data can be pushed even if InitPresenter has not run
        /// yet.
        /// </summary>
        public void SetPresenterData(ClassifyInfo classifyInfo)
        {
            if (classifyItemPresenter==null)
            {
                InitPresenter();
            }
            classifyItemPresenter.SetData(classifyInfo);
        }
        
        
        /// <summary>
        /// A null texture is ignored and the old sprite stays. Otherwise a sprite covering the
        /// whole texture with a centered pivot is built; for example, a 128x128 texture gives
        /// Rect(0, 0, 128, 128) and pivot (0.5, 0.5).
        /// </summary>
        public void SetIcon(UnityEngine.Texture2D texture2D)
        {
            if (imgIcon && texture2D!=null)
            {
                UnityEngine.Sprite sprite = UnityEngine.Sprite.Create(texture2D, new UnityEngine.Rect(0, 0, texture2D.width, texture2D.height), new UnityEngine.Vector2(0.5f, 0.5f));
                imgIcon.sprite = sprite;
            }
        }


        public void SetName(string name)
        {
            if (txtName)
            {
                txtName.text = name;
            }
        }
        
        
        private void OnClassifyClick()
        {
            classifyItemPresenter.OnClassifyClick();
        }
        
    }
}
