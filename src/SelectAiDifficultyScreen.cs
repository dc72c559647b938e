/*
 * Works as a three-way radio group for AI difficulty: each click handler turns one button on and
 * the other two off, and Start selects Easy if none is on. StartGame maps the toggled button to a
 * fixed AI player profile, starts a match against it with the chosen expansions, and then
 * navigates to the gameboard.
 */
using UnityEngine;


public class SelectAiDifficultyScreen : StartMenuScreen {

    public GuiToggleButton easyBtn;
    public GuiToggleButton medBtn;
    public GuiToggleButton hardBtn;
    public SelectedExpansionsScript2 expansions;

    private InitGamePlayerInfo easyAi = new InitGamePlayerInfo("Easy AI", "Viper", "Easy");
    private InitGamePlayerInfo medAi = new InitGamePlayerInfo("Medium AI", "Corvette", "Medium");
    private InitGamePlayerInfo hardAi = new InitGamePlayerInfo("Hard AI", "Brain World", "Hard");

    public void EasyClick()
    {
        easyBtn.Toggled = true;
        medBtn.Toggled = false;
        hardBtn.Toggled = false;
    }

    public void MedClick()
    {
        easyBtn.Toggled = false;
        medBtn.Toggled = true;
        hardBtn.Toggled = false;
    }

    public void HardClick()
    {
        easyBtn.Toggled = false;
        medBtn.Toggled = false;
        hardBtn.Toggled = true;
    }

    /// <summary>
    /// Hides the base Start and calls it first, so the base setup runs before the default choice is
    /// applied.
    /// </summary>
    public new void Start()
    {
        base.Start();
        if (!easyBtn.Toggled && !medBtn.Toggled && !hardBtn.Toggled)
        {
            easyBtn.Toggled = true;
        }
    }

    public void StartGame()
    {
        // Easy is the fallback, and Medium is checked before Hard, so Medium wins if both are
        // toggled.
        InitGamePlayerInfo info = easyAi;
        if(medBtn.Toggled)
        {
            info = medAi;
        }
        else if (hardBtn.Toggled)
        {
            info = hardAi;
        }
        
        AppUi.StartNewVsAi(info, expansions.GetSelectedExpansions());

        GuiNavManager.Instance.Go("l:gameboard");
    }


}
