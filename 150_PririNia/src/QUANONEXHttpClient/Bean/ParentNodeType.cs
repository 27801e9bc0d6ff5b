namespace PririNia.QUANONEXHttpClient.Bean
{
    // 根节点类型
    public enum ParentNodeType
    {
        /// <summary>
        /// Explicit values from 0 to 5; keep them fixed, since they identify the space kind.
        /// </summary>
        PersonalRep = 0, // 个人空间
        Repository = 1, // Repository空间
        ThemePackage = 2, // 主题包
        WorkThemePackage = 3, // 工作空间
        AuthorityRep = 4, // 源创空间
        ProfessionalRep = 5, // 专业空间
    }
}
