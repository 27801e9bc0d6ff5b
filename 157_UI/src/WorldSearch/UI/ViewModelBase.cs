/*
 * Lets views subscribe to property changes. It asks the model's registry first and falls back to
 * this view model's own BindableBase registry. Revoking follows the same order.
 */
namespace WorldSearch.UI
{
    public class ViewModelBase : BindableBase
    {
        protected ModelBase m_model;

        public bool RegisterPropertyChanged<T>(string name, BindableProperty<T>.ValueChangedHandler callback)
        {
            if (m_model == null)
            {
                UnityEngine.Debug.LogError("Register model is null!");
                return false;
            }
            // When the model accepts the callback, the call ends here, so the local registry is
            // used only for names the model rejects.
            if (m_model.Register(name, callback))
            {
                return true;
            }
            return Register(name, callback);
        }

        public bool RevokePropertyChanged<T>(string name, BindableProperty<T>.ValueChangedHandler callback)
        {
            if (m_model == null || callback == null)
            {
                UnityEngine.Debug.LogError("Revoke error!");
                return false;
            }
            if (m_model.Revoke(name, callback))
            {
                return true;
            }
            return Revoke(name, callback);
        }
    }
}
