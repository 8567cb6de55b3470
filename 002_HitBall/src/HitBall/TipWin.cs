/*
 * Message window with a title, content and an OK button that closes it and then runs an optional
 * callback.
 */
using FairyGUI;

namespace HitBall
{
    public class TipWin : BaseWindow
    {
        string title;
        string content;

        Callback callback;

        /// <param name="title">标题，如果没有写，则不显示</param>
        public TipWin(string content, string title=null, Callback callback=null)
        {
            this.title = title;
            this.content = content;
            this.callback = callback;

            createUI("HitBall", "TipWinUI", onUIComlete, true, true, true);
        }

        public void onUIComlete()
        {
            GetChild("title").asRichTextField.text = title;
            GetChild("content").asRichTextField.text = content;
            GetChild("btnOK").asButton.onClick.Set(onClickOK);
        }

        void onClickOK()
        {
            // The window closes first, so the callback runs after it is gone; a null callback is
            // skipped.
            this.Close();
            callback?.Invoke();
        }
    }

}
