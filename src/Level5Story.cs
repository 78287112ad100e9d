/// <summary>
/// Level 5's opening dialogue; it runs as Level 4's does (dialogue CSV, head icons, next taps,
/// mainArmature playing its first three animations).
/// </summary>
public class Level5Story : Level4Story
{
}
