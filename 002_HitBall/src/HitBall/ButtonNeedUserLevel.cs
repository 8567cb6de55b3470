/*
 * Wraps a UI object as a button that can be gated by a required player level and shows a "tip"
 * marker until the player first clicks it after reaching that level. The seen state is saved in
 * GameData under a key built from the object's name, so buttons with the same name share one flag.
 */
using FairyGUI;

namespace HitBall{
    public class ButtonNeedUserLevel: BaseComponent{
        private Callback onClick;
        private int      needUserLevel;

        public GObject tipMark{ get; private set; }

        public ButtonNeedUserLevel(GObject obj, Callback onClick, int needUserLevel = 0) : base(obj){
            this.onClick       = onClick;
            this.needUserLevel = needUserLevel;
            obj.onClick.Set(onClickMe);
            tipMark = GetChild("tip");
            SetTip();
        }

        public void CancelNeedLevel(){
            needUserLevel = 0;
            SetTip(false);
        }

        private string keySaveState => "button_tip_mark_state_" + obj.name;

        public void SetTitle(string value){
            if(obj != null){
                obj.text = value;
            }
        }

        public void SetTip(){
            if(needUserLevel > 0){
                // Visible only once the level is reached and the button has not yet been clicked;
                // with needUserLevel 0 the marker is left untouched.
                tipMark.visible = PlayerData.me.level >= needUserLevel && !GameData.GetBool(keySaveState);
            }
        }

        public void SetTip(bool show){
            tipMark.visible = show;
        }

        public void onClickMe(){
            if(needUserLevel > 0){
                // The seen flag is saved and the marker hidden before CheckIsOpenByUserLevel
                // decides whether to run the callback.
                GameData.SetBool(keySaveState, true);
                SetTip();
                FuncUtils.CheckIsOpenByUserLevel(needUserLevel, () => { onClick?.Invoke(); });
            } else{
                onClick?.Invoke();
            }
        }
    }
}
