/// <summary>
/// A showdown: the battle page for the showdown's start stage.
/// </summary>
public class ShowdownPage : BattlePage
{
    public ShowdownPage(App app) : base(app)
    {
    }

    protected override int RequestedStage
    {
        get { return App.GameData.RequestStartShowdownStage; }
    }
}
