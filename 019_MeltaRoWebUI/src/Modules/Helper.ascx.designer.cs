namespace MeltaRo.WebUI.Modules {
    
    
    public partial class Helper {
    }
}
