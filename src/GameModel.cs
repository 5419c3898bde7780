/*
 * Holds a whole game's state: city and player figures, content lists, three maps, event
 * bookkeeping and UI state. It registers itself in the model registry through Model. Its
 * collections start empty, but Directions, the three maps, populationConsumption and
 * CurrentBuilding stay null until assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameModel : Model {
    public string Username;
    public string SocialIcon;
    public string CityName;
    public int Year;
    public int Turn;
    public int Population;
    public float Nilometer;
    public float RiotChance;
    public float RaidChance;
    public bool ShowRiotAndRaid = false;
    public int PopulationLimit;
    public List<CellType> CellTypes;
    public List<Cult> Cults;
    public List<TribeCult> TribeCults;
    public List<Direction> Directions;
    public List<CultResource> CultResources;
    public List<Resource> Resources = new List<Resource>();
    public List<Tech> Techs;
    public List<Building> Buildings;
    public List<StartBonus> Bonuses;

    /// <summary>
    /// Created at declaration, so it exists even before the constructor body runs.
    /// </summary>
    public LazyEventDictionary AllEvents = new LazyEventDictionary();

    public List<string> ActiveEvents = new List<string>();

    public Dictionary<int, List<string>> Tribes;

    public Map World;
    public Map Egypt;
    public Map City;


    public Source populationConsumption;

    public BuildingTask CurrentBuilding;

    public List<string> WasRun;
    public List<string> WasEnded;
    public List<EventIcon> NotificationIcons;
    public List<EventIcon> EventIcons = new List<EventIcon>();

    public GameModel() : base() {
        TribeCults = new List<TribeCult>();
        CultResources = new List<CultResource>();
        Techs = new List<Tech>();
        Buildings = new List<Building>();
        Cults = new List<Cult>();
        CellTypes = new List<CellType>();
        WasRun = new List<string>();
        WasEnded = new List<string>();
        Tribes = new Dictionary<int, List<string>>();
        Bonuses = new List<StartBonus>();
        NotificationIcons = new List<EventIcon>();
        EventIcons = new List<EventIcon>();
        UIState = new UIModel();
    }

    public UIModel UIState;
    public bool IsTutorialOn = false;
}
