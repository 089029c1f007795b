namespace MeltaRo.WebUI {
    
    
    public partial class MyAsk {
        
        /// <summary>
        /// Header1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::MeltaRo.WebUI.Modules.Header Header1;
        
        /// <summary>
        /// MemberMenu1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        
        /// <summary>
        /// Helper1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::MeltaRo.WebUI.Modules.Helper Helper1;

        /// <summary>
        /// Footer1 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::MeltaRo.WebUI.Modules.Footer Footer1;
    }
}
