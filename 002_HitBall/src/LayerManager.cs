/*
 * Creates five named FairyGUI layers under GRoot, added in the order of layerNames. getInst builds
 * them once, on first use, and getLayer fetches a layer's component by name.
 */
using FairyGUI;


public class LayerManager
{
    public const string Sprite = "Sprite";
    public const string Window = "Window";
    public const string Top = "Top";
    public const string Guide = "Guide";
    public const string TopTop = "TopTop";

    private string[] layerNames = new string[] { Sprite, Window, Top, Guide, TopTop };

    /// <summary>
    /// Each new instance adds another full set of layers to GRoot, so getInst is the way to reach
    /// the shared one.
    /// </summary>
    public LayerManager()
    {
        initLayer();
    }

    private static LayerManager _inst;
    public static LayerManager getInst()

    {
        if (_inst == null)
        {
            _inst = new LayerManager();
        }
        return _inst;
    }

    public void initLayer()
    {
        for (int i = 0; i < layerNames.Length; i++)
        {
            GComponent com = new GComponent();
            com.displayObject.gameObject.name = layerNames[i];
            com.displayObject.name = layerNames[i];
            com.name = layerNames[i];
            GRoot.inst.AddChild(com);
        }
    }
    public GComponent getLayer(string name)
    {
        return GRoot.inst.GetChild(name).asCom;
    } 

}
