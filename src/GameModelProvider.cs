/*
 * Holds the single game model in a static field and manages its whole life cycle: building a new
 * game from config, saving it to JSON, loading it back, and creating one on first use. Each new
 * game or load first calls ClearGameState, which flushes the event system and every context and
 * model cache. Start bonuses and the tutorial flag carry over from any earlier model into a new
 * game. The random cult setup and the filling of resources per cell run on the fresh model's maps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameModelProvider {

    /// <summary>
    /// Null until the first new game or load. GetGameModel creates a new game when it is read while
    /// still null.
    /// </summary>
    private static GameModel gameModel = null;
    
    public GameModelProvider()
    {
        
    }

    #region New/Serialization methodss
    public static void InstantiateNewGame()
    {
        // Clears contexts and events before the old model is read, but the old model itself stays
        // reachable until it is replaced below.
        ClearGameState();
        // Used only when there is no earlier model. Otherwise the earlier model's bonuses replace
        // it.
        List<StartBonus> bonuses = Config.LoadBonuses();
        bool isTutorialOn = false;
        if (gameModel != null)
        {
            bonuses = gameModel.Bonuses;
            isTutorialOn = gameModel.IsTutorialOn;
        }
        gameModel = new GameModel();
        gameModel.CityName = LocalizationManager.Get(GlobalConfig.Instance.CityName);
        gameModel.Username = GlobalState.Instance.LastUsername;
        gameModel.Turn = GlobalConfig.Instance.StartTurn;
        gameModel.Year = GlobalConfig.Instance.StartYear;
        gameModel.Nilometer = GlobalConfig.Instance.NilometerLevel;
        gameModel.PopulationLimit = GlobalConfig.Instance.PopulationLimit;
        gameModel.RiotChance = GlobalConfig.Instance.RiotChance;
        gameModel.RaidChance = GlobalConfig.Instance.RaidChance;
        gameModel.Population = GlobalConfig.Instance.Population;
        gameModel.Resources = Config.LoadResources();
        gameModel.TribeCults = Config.LoadTribeCults();
        gameModel.CultResources = Config.LoadCultResources();
        gameModel.Techs = Config.LoadTechs();
        gameModel.Cults = Config.LoadCults();
        gameModel.Buildings = Config.LoadBuildings();
        gameModel.Directions = Config.LoadDirections();
        gameModel.CellTypes = Config.LoadCellTypes();
        gameModel.Bonuses = bonuses;
        gameModel.IsTutorialOn = isTutorialOn;
        // The population's upkeep is kept as a "workers" source bound to the model ID, and its
        // consumption starts equal to the starting population.
        gameModel.populationConsumption = new Source(gameModel.ModelID, "workers");
        gameModel.populationConsumption.Consumption = gameModel.Population;
        gameModel.SocialIcon = GlobalConfig.Instance.DefaultSocialIcon;
        

        gameModel.City = Config.LoadMap(GlobalConfig.Instance.CityMap);
        gameModel.Egypt = Config.LoadMap(GlobalConfig.Instance.EgyptMap);
        // These calls rely on Resources, TribeCults and CultResources being loaded above.
        GenerateResources(gameModel.City.Cells);
        GenerateResources(gameModel.Egypt.Cells);
        GenerateCults(gameModel.City.Cells);
        GenerateCults(gameModel.Egypt.Cells);
        gameModel.World = new Map();
    }
    
    static void GenerateCults(List<Cell> cells)
    {
        foreach (Cell cell in cells)
        {
            if (!cell.HasCult) 
            {
                continue; 
            }
            // Each cult cell gets a random tribe cult, a random cult resource and a random
            // relationship. Random.Range(0, 3) with ints returns 0, 1 or 2.
            cell.CultId = gameModel.TribeCults.RandomElement().ID;
            cell.CultResourceId = gameModel.CultResources.RandomElement().ID;
            cell.CultRelationship = (RelationshipType)UnityEngine.Random.Range(0, 3);
        }
    }

    /// <summary>
    /// Gives every cell one entry for each resource. A missing entry is added with productivity 0,
    /// and an existing entry is matched by ResourceId and left as it is.
    /// </summary>
    static void GenerateResources(List<Cell> cells)
    {
        foreach (Cell cell in cells)
        {
            foreach (Resource resource in gameModel.Resources)
            {
                if (cell.CellResources.Find( cr => cr.ResourceId.Equals(resource.ID) ) != null )
                {
                    continue;
                }
                cell.CellResources.Add(new CellResource(resource.ID, 0));
            }
        }
    }
    
    public static string SerializeGameModel() {        
        return JsonConvert.SerializeObject(gameModel);
    }

    /// <summary>
    /// Replaces the current model with the one read from the JSON, after the shared caches are
    /// cleared.
    /// </summary>
    public static void IstantiateWith(string json_data) {
        ClearGameState();
        gameModel = JsonConvert.DeserializeObject<GameModel>(json_data);
    }

    /// <summary>
    /// Flushes the event controller when one exists, then the per-type context caches, the base
    /// Context and Model stores and the event provider. It then restarts the event system and
    /// requests a garbage collection.
    /// </summary>
    static void ClearGameState()
    {
        if ( GameEventController.Instance != null )
        {
            GameEventController.Instance.Flush();
        }
        ResourceContext.Flush();
        BuildingContext.Flush();
        CellContext.Flush();
        TechContext.Flush();

        Context.Flush();
        Model.Flush();
        GameEventProvider.Flush();
        GameEventProvider.InitEventSystem();
        GC.Collect(3);
    }

    #endregion

    public static GameModel GetGameModel()
    {
        if (gameModel == null)
        {
            InstantiateNewGame();    
        }
        return gameModel;
    }
    

}
