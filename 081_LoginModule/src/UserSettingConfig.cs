/*
 * Serializable holder for the user's current area name.
 */
namespace LoginModule
{
    [System.Serializable]
    internal class UserSettingConfig
    {
        //当前登录的地区,每次登录的时候,要留好该变量
        public string CurrrentAreaName;
	}
}
