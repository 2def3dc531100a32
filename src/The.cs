/// <summary>
/// Static access point for game-wide services. Setup, ruby setup, partner setup, campaign setup,
/// campaigns and scenes logic are created on first read and then reused. Progress, game kind,
/// payment service, level and game logic are plain settable slots that stay null until assigned.
/// The typed level and gameLogic views cast their abstract slot and give null when it holds another
/// type.
/// </summary>
public static class The
{
    static Setup _setup;
    static RubySetupAbstract _rubySetup;
    static PartnerSetup _partnerSetup;
    static CampaignSetup _campaignSetup;
    static CampaignsHolder _campaigns;
    static ScenesLogic _scenesLogic;

    public static ProjectConfig config
    {
        // Not cached: every read goes to GlobalSetup.projectConfig.
        get { return GlobalSetup.projectConfig; }
    }

    public static Setup setup
    {
        // The concrete setup is a SetupCod, built on the first read and returned on every later
        // one.
        get { return _setup ?? (_setup = new SetupCod()); }
    }

    public static RubySetupAbstract rubySetup
    {
        get { return _rubySetup ?? (_rubySetup = new RubySetup()); }
    }

    public static PartnerSetup partnerSetup
    {
        get { return _partnerSetup ?? (_partnerSetup = new PartnerSetup()); }
    }

    public static CampaignSetup campaignSetup
    {
        get { return _campaignSetup ?? (_campaignSetup = new CampaignSetup()); }
    }

    public static CampaignsHolder campaigns
    {
        get { return _campaigns ?? (_campaigns = new CampaignsHolder()); }
    }

    public static ScenesLogic scenesLogic
    {
        get { return _scenesLogic ?? (_scenesLogic = new ScenesLogic()); }
    }

    public static ProgressAbstract progress { get; set; }

    public static GameKind gameKind { get; set; }

    public static AbstractPaymentService paymentService { get; set; }

    public static LevelConfigAbstract levelAbstract { get; set; }

    public static LevelConfig level
    {
        // Gives null when levelAbstract holds some other LevelConfigAbstract, even though it is
        // not null.
        get { return levelAbstract as LevelConfig; }
        set { levelAbstract = value; }
    }

    public static Section section
    {
        // Builds a new Section on each read, so edits to the returned object are not kept.
        get { return new Section { level = level }; }
    }

    public static GameLogicAbstract gameLogicAbstract { get; set; }

    public static GameLogic gameLogic
    {
        // There is no setter; assign through gameLogicAbstract.
        get { return gameLogicAbstract as GameLogic; }
    }
}
