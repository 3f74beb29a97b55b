/*
 * Three page states: MENU at 0, the default, then GAME and ENDGAME.
 */
namespace PeldeLix.Template
{
    public enum PAGE_STATUS
    {
        MENU,
        GAME,
        ENDGAME
    }
}
