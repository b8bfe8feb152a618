/// <summary>
/// Named values the game switches on: match phases, which side a player plays, the skills, crowd
/// animations, input states and devices, and how UI windows slide or fade in and out.
/// </summary>
public enum GameState
{
    playerSelect,
    gameplay,
    _break,
    finish
}

public enum PlayerType
{
    ball,
    basket
}

public enum SkillType
{
    FreezeTheBasket,
    ShadowCloneJutsu,
    Ashamed,
    ForcePush,
    ParabolicCilobarap
}

public enum PeopleAnimationType
{
    idle,
    ballWin,
    basketWin
}

public enum InputState
{
    UI,
    purgatory
}

public enum CurrentGameState
{
    resumed
}

public enum InputTypeEnum
{
    keyboard,
    gamepad
}

public enum windowAnimationType
{
    _null,
    slideRightOut,
    slideBottomOut,
    slideTopOut,
    slideLeftOut,
    fadeOut,
    slideRightIn,
    slideBottomIn,
    slideTopIn,
    slideLeftIn,
    fadeIn
}

public enum storeItemType
{
}

public enum PlayModeType
{
}
