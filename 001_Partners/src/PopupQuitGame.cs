/*
 * Quit popup that saves the game through Main.save whenever it is shown. The quit button shows an
 * in-progress display, blocks input and, one frame later, asks AdManager to show an interstitial
 * and quit.
 */
using System.Collections;

using UnityEngine;



public class PopupQuitGame : PopupBase
{
    /* MEMBERS */

    [SerializeField] private GameObject m_display_transaction_in_progress = null;



    /* METHODS: PUBLIC - Button (Click) */

    public void on_quit_game_click()
    {
        NGUITools.SetActive(m_display_transaction_in_progress, true);
        disable_input(this);

        StartCoroutine(quit_coroutine());
    }






    /* METHODS: PROTECTED */

    protected override void on_show_start()
    {
        base.on_show_start();
        Main.save(true, false);
    }



    /* METHODS: PRIVATE: Coroutines */

    private IEnumerator quit_coroutine()
    {
        yield return null;
        AdManager.show_interstitial_and_quit(on_quit_cancelled);
    }



    /* METHODS: PRIVATE: Callback */

    private void on_quit_cancelled()
    {
        // Runs when the quit is cancelled: undoes the display and input block set by
        // on_quit_game_click, then closes the popup.
        NGUITools.SetActive(m_display_transaction_in_progress, false);
        enable_input(this);
        dismiss();
    }
}
