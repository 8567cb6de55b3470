/*
 * Wraps a child text input with left and right buttons, forwarding edits and clicks to callbacks
 * from the owning panel. The value is exposed as text, as an int and as a colour, and the owner
 * decides what stepping and validity mean.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall{
    public class TestTextInput: BaseComponent{
        private GTextInput input;

        private Callback              onPrevious;
        private Callback              onNext;
        private Callback              onChanged;

        public TestTextInput(GObject obj, Callback onPrevious, Callback onNext, Callback onChanged) : base(obj){
            this.onPrevious = onPrevious;
            this.onNext     = onNext;
            this.onChanged  = onChanged;
            input           = GetChild("input").asTextInput;
            input.onChanged.Set(onInputChanged);
            GetChild("btnLeft").onClick.Set(onClickLeft);
            GetChild("btnRight").onClick.Set(onClickRight);
        }

        public string text{
            get => input.text;
            set => input.text = value;
        }

        public int num{
            get{
                var num = 0;
                // Unparsable or empty text reads as 0, so the owner's checks see 0 for such input.
                int.TryParse(input.text, out num);
                return num;
            }
            set => input.text = value.ToString();
        }

        public Color color{
            get => input.color;
            set => input.color = value;
        }

        private void onInputChanged(){
            onChanged?.Invoke();
        }

        private void onClickLeft(){
            onPrevious?.Invoke();
        }

        private void onClickRight(){
            onNext?.Invoke();
        }
    }
}
