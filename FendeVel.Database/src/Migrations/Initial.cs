namespace FendeVel.Database.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class Initial : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Initial));
        
        string IMigrationMetadata.Id
        {
            get { return "201809030927596_Initial"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            System.Diagnostics.Trace.TraceInformation("Миграция БД: {0}", nameof(Initial));
            CreateTable(
                "dbo.Airlines",
                c => new
                    {
                        AirlineId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false),
                        Shortname = c.String(nullable: false),
                    })
                .PrimaryKey(t => t.AirlineId);
            
            CreateTable(
                "dbo.Airplanes",
                c => new
                    {
                        AirplaneId = c.Int(nullable: false, identity: true),
                        SeatsCount = c.Int(nullable: false),
                        BoardNumber = c.String(nullable: false),
                        AirlineId = c.Int(nullable: false),
                        AirplaneTypeId = c.Int(nullable: false),
                        CreatedAirplaneFlightId = c.Int(),
                    })
                .PrimaryKey(t => t.AirplaneId)
                .ForeignKey("dbo.Airlines", t => t.AirlineId)
                .ForeignKey("dbo.AirplaneTypes", t => t.AirplaneTypeId, cascadeDelete: true)
                .Index(t => t.AirplaneTypeId)
                .Index(t => t.AirlineId);
            
            CreateTable(
                "dbo.AirplaneTypes",
                c => new
                    {
                        AirplaneTypeId = c.Int(nullable: false, identity: true),
                        BuilderName = c.String(nullable: false),
                        Buildername_fortest = c.String(nullable: false),
                        Density = c.Int(nullable: false),
                        Name = c.String(nullable: false),
                        Name_Fortest = c.String(nullable: false),
                        Speed_Mach = c.String(nullable: false),
                        Typename = c.String(nullable: false),
                        Weight = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.AirplaneTypeId);
            
            CreateTable(
                "dbo.Engines",
                c => new
                    {
                        EngineId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false),
                        TimeTotal = c.Int(nullable: false),
                        AirplaneId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.EngineId)
                .ForeignKey("dbo.Airplanes", t => t.AirplaneId, cascadeDelete: true)
                .Index(t => t.AirplaneId);
            
            CreateTable(
                "dbo.Squadrons",
                c => new
                    {
                        SquadronId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false),
                        ShortName = c.String(nullable: false),
                        AirlineId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.SquadronId)
                .ForeignKey("dbo.Airlines", t => t.AirlineId, cascadeDelete: true)
                .Index(t => t.AirlineId);
            
            CreateTable(
                "dbo.Pilots",
                c => new
                    {
                        PilotId = c.Int(nullable: false, identity: true),
                        PilotName = c.String(nullable: false),
                        ClassCode = c.String(nullable: false),
                        Rank = c.String(nullable: false),
                        RankFilniaName = c.String(nullable: false),
                        ServiceRsCode = c.String(),
                        Status = c.String(nullable: false),
                        SquadronId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PilotId)
                .ForeignKey("dbo.Squadrons", t => t.SquadronId, cascadeDelete: true)
                .Index(t => t.SquadronId);
            
            CreateTable(
                "dbo.Airports",
                c => new
                    {
                        AirportId = c.Int(nullable: false, identity: true),
                        City = c.String(nullable: false),
                        Country = c.String(nullable: false),
                        Latitude = c.Double(nullable: false),
                        Longitude = c.Double(nullable: false),
                        Name = c.String(nullable: false),
                        Name_Fortest = c.String(nullable: false),
                        Region = c.String(nullable: false),
                        Region_Fortest = c.String(nullable: false),
                        Risk = c.String(nullable: false),
                        Risk_Fortest = c.String(nullable: false),
                        Timezone_Diff = c.Double(nullable: false),
                        Visibilitycategory = c.String(nullable: false),
                        Visibilitycategory_Fortest = c.String(nullable: false),
                        Wind_Influence = c.Double(nullable: false),
                        Height = c.Double(nullable: false),
                        Magnetic_Deviation = c.Double(nullable: false),
                        Magnetic_Dip = c.Double(nullable: false),
                        Flag_Path = c.String(),
                        Longname = c.String(),
                        AirportType = c.String(nullable: false),
                        AirportType_ForTest = c.String(nullable: false),
                        TimeZone = c.Double(nullable: false),
                    })
                .PrimaryKey(t => t.AirportId);
            
            CreateTable(
                "dbo.Runways",
                c => new
                    {
                        RunwayId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false),
                        Center_Latitude = c.Double(nullable: false),
                        Center_Longitude = c.Double(nullable: false),
                        Elevation = c.Double(nullable: false),
                        Height = c.Double(nullable: false),
                        Length = c.Double(nullable: false),
                        Surface = c.String(nullable: false),
                        TrueHeading = c.Double(nullable: false),
                        Turn = c.String(nullable: false),
                        Width = c.Double(nullable: false),
                        AirportId = c.Int(nullable: false),
                        Angle_MagneticnHealdingNominal = c.Double(nullable: false),
                        Angle_TrueNominal = c.Double(nullable: false),
                        Center_Height = c.Double(nullable: false),
                        Runway_Direction = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.RunwayId)
                .ForeignKey("dbo.Airports", t => t.AirportId, cascadeDelete: true)
                .Index(t => t.AirportId);
            
            CreateTable(
                "dbo.EngineFlights",
                c => new
                    {
                        EngineFlightId = c.Int(nullable: false, identity: true),
                        FlightId = c.Int(nullable: false),
                        EngineNumber = c.Int(nullable: false),
                        EngineName = c.Int(nullable: false),
                        ActiveLifeTime = c.Int(nullable: false),
                        ActiveTotalTime = c.Int(nullable: false),
                        DebitChambermax = c.Double(nullable: false),
                        DebitCompressormax = c.Double(nullable: false),
                        DebitFuelmax = c.Double(nullable: false),
                        DebitFuelstart = c.Double(nullable: false),
                        DebitWastemax = c.Double(nullable: false),
                        Durationrun_Chambermax = c.Double(nullable: false),
                        Durationrun_Coolingmax = c.Double(nullable: false),
                        Durationrun_Maxmin = c.Double(nullable: false),
                        Durationrun_Start = c.Double(nullable: false),
                        Durationrun_Toningmax = c.Double(nullable: false),
                        Fuelconsumption_Actual = c.Double(nullable: false),
                        Fuelconsumption_Cruise = c.Double(nullable: false),
                        Fuelconsumption_Max = c.Double(nullable: false),
                        Fuelconsumption_Min = c.Double(nullable: false),
                        OilConsumptionPerHour = c.Double(nullable: false),
                        OilConsumptionFlown = c.Double(nullable: false),
                        OilConsumptionDonefly = c.Double(nullable: false),
                        OilSupplyTotal = c.Double(nullable: false),
                        OilConsumptionDelta = c.Double(nullable: false),
                        Oilsupply_Max = c.Double(nullable: false),
                        Oilsupply_Start = c.Double(nullable: false),
                        Oilsupplyrun_OilQuantity = c.Double(nullable: false),
                        Oilsupplyrun_agentClogging = c.Double(nullable: false),
                        Oilsupplyrun_bearingmax = c.Double(nullable: false),
                        OilConsumption_bearingmax = c.Double(nullable: false),
                        OilConsumption_Oilstart = c.Double(nullable: false),
                        PressureOilend = c.Short(nullable: false),
                        PressureOilstart = c.Short(nullable: false),
                        Temperature_Max = c.Int(nullable: false),
                        Temperature_Masla_N = c.Int(nullable: false),
                        Temperature_Masla_NV = c.Int(nullable: false),
                        Temperature_Masla_V = c.Int(nullable: false),
                        Temperature_Min = c.Int(nullable: false),
                        Temperature_Xv = c.Int(nullable: false),
                        VibrationTotal = c.Double(nullable: false),
                        VibrationInFlight = c.Double(nullable: false),
                        Vibrationrun_fan = c.Double(nullable: false),
                        Vibrationrun_Max = c.Double(nullable: false),
                        Vibrationrun_Min = c.Double(nullable: false),
                        Vibrationrun_Turbine = c.Double(nullable: false),
                        Vibrationrun_Turbinefreedom = c.Double(nullable: false),
                        PurgingDuration = c.Int(nullable: false),
                        IsPurging = c.Boolean(nullable: false),
                        StartingDuration = c.Short(nullable: false),
                        IsStarted = c.Boolean(nullable: false),
                        IsStopped = c.Boolean(nullable: false),
                        StoppingDuration = c.Short(nullable: false),
                        Comment = c.String(maxLength: 500),
                    })
                .PrimaryKey(t => t.EngineFlightId)
                .ForeignKey("dbo.Flights", t => t.FlightId, cascadeDelete: true)
                .Index(t => t.FlightId);
            
            CreateTable(
                "dbo.Flights",
                c => new
                    {
                        FlightId = c.Int(nullable: false, identity: true),
                        FlightIdLabel = c.String(maxLength: 50),
                        LandingAirport_AirportId = c.Int(nullable: false),
                        TakeoffAirport_AirportId = c.Int(nullable: false),
                        TakingDateTime = c.DateTime(),
                        AirplanePersonalNumber = c.String(maxLength: 50),
                        AirplaneSoftwareVersion = c.String(maxLength: 50),
                        ExitTimeGear = c.Int(),
                        RetractTimeGear = c.Int(),
                        Temperature = c.String(maxLength: 50),
                        Turbulenz = c.String(maxLength: 50),
                        AirportPressure_Start = c.Double(),
                        AirportPressure_End = c.Double(),
                        AirportTemperature_Start = c.String(maxLength: 50),
                        AirportTemperature_End = c.String(maxLength: 50),
                        WindDirection_Start = c.String(maxLength: 50),
                        WindDirection_End = c.String(maxLength: 50),
                        WindSpeed_Start = c.Int(),
                        WindSpeed_End = c.Int(),
                        Delta_AirspeedInFlight = c.Int(),
                        Delta_AltitudeInFlight = c.Int(),
                        AirspeedIndic_Start = c.Int(),
                        AirspeedIndic_End = c.Int(),
                        DriftAngleInFlight = c.Double(),
                        ElementRoll_Start = c.Double(),
                        ElementRoll_End = c.Double(),
                        FlightDuration = c.Double(),
                        GroundSpeed_Start = c.Int(),
                        GroundSpeed_End = c.Int(),
                        Mass_Start = c.Int(),
                        Mass_End = c.Int(),
                        MaxRoll = c.Int(),
                        OverloadMax = c.Double(),
                        OverloadMin = c.Double(),
                        Pitch_Start = c.Double(),
                        Pitch_End = c.Double(),
                        RateOfTurn_Start = c.Double(),
                        RateOfTurn_End = c.Double(),
                        SlideSlipAngle_Start = c.Double(),
                        SlideSlipAngle_End = c.Double(),
                        Roll_Start = c.Double(),
                        Roll_End = c.Double(),
                        TakeoffDistanceFactAll = c.Int(),
                        TakeoffDistanceFactAir = c.Int(),
                        Fact_Rota_Speed = c.Int(),
                        LandingDistanceFactAll = c.Int(),
                        LandingDistanceFactAir = c.Int(),
                        Fact_TouchDown_speed = c.Int(),
                        TimePlaneStopAfterFullStop = c.Int(),
                        FlyDistance = c.Int(),
                        Altitude_Start = c.Int(),
                        Altitude_End = c.Int(),
                        Max_Altitude = c.Int(),
                        Angle_Takeoff = c.Int(),
                        Fuel_Start = c.Int(),
                        Fuel_End = c.Int(),
                        Fuel_TakeOf = c.Int(),
                        FuelSpent = c.Int(),
                        Shift_Takeoff = c.Int(),
                        Shift_Landing = c.Int(),
                        Width_RWY = c.Int(),
                        TimeFlyAll = c.Int(),
                        TimeFlyWithAmplifier = c.Int(),
                        Velocity_DueToDistance_Start = c.Int(),
                        Velocity_DueToDistance_End = c.Int(),
                        ElementPitch_Start = c.Int(),
                        ElementPitch_End = c.Int(),
                        AirspeedTrue_Start = c.Int(),
                        AirspeedTrue_End = c.Int(),
                        Engine1CountStart_Start = c.Int(),
                        Engine1CountStart_End = c.Int(),
                        Engine1TimeStart_Start = c.Int(),
                        Engine1TimeStart_End = c.Int(),
                        Engine2CountStart_Start = c.Int(),
                        Engine2CountStart_End = c.Int(),
                        Engine2TimeStart_Start = c.Int(),
                        Engine2TimeStart_End = c.Int(),
                        TimeOnMainModes_Start = c.Int(),
                        TimeOnMainModes_End = c.Int(),
                        TimePlanesMove_Start = c.Int(),
                        TimePlanesMove_End = c.Int(),
                        TimePlaneXvost_Start = c.Int(),
                        TimePlaneXvost_End = c.Int(),
                        FlightMode = c.Int(),
                        IsFlightInfo_MinifierRejim_STBY = c.Short(),
                        IsFlightInfo_MaxifierRejim_PMF = c.Boolean(),
                        IsFlightInfo_IswarningEGPWS = c.Short(),
                        IsFlightInfo_IsMusic = c.Boolean(),
                        HasPress_Push_Flight_Button = c.Short(),
                        IsRadioAltimeter = c.Short(),
                        IsIns = c.Boolean(),
                        X_Spot_AC_Start = c.Int(),
                        X_Spot_AC_End = c.Int(),
                        Y_Spot_AC_Start = c.Int(),
                        Y_Spot_AC_End = c.Int(),
                        Z_Spot_AC_Start = c.Int(),
                        Z_Spot_AC_End = c.Int(),
                        V_Kor_Start = c.Double(),
                        V_Kor_End = c.Double(),
                        Vx_Start = c.Int(),
                        Vx_End = c.Int(),
                        Vy_Start = c.Int(),
                        Vy_End = c.Int(),
                        Vz_Start = c.Double(),
                        Vz_End = c.Double(),
                        Comment = c.String(maxLength: 200),
                    })
                .PrimaryKey(t => t.FlightId)
                .ForeignKey("dbo.Airports", t => t.TakeoffAirport_AirportId)
                .ForeignKey("dbo.Airports", t => t.LandingAirport_AirportId)
                .Index(t => t.LandingAirport_AirportId)
                .Index(t => t.TakeoffAirport_AirportId);
            
            CreateTable(
                "dbo.Events",
                c => new
                    {
                        EventId = c.Int(nullable: false, identity: true),
                        FlightId = c.Int(nullable: false),
                        EventCode = c.Int(nullable: false),
                        ModeCode = c.Byte(nullable: false),
                        Offset = c.Int(nullable: false),
                        Parameter1 = c.Double(nullable: false),
                        Parameter2 = c.Double(nullable: false),
                        Parameter3 = c.Byte(nullable: false),
                        Type = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.EventId)
                .ForeignKey("dbo.Flights", t => t.FlightId, cascadeDelete: true)
                .Index(t => t.FlightId);
            
            CreateTable(
                "dbo.Users",
                c => new
                    {
                        UserId = c.Int(nullable: false, identity: true),
                        Username = c.String(nullable: false),
                        Password = c.Binary(nullable: false),
                        Patronymic = c.String(),
                        Surname = c.String(),
                    })
                .PrimaryKey(t => t.UserId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.EngineFlights", "FlightId", "dbo.Flights");
            DropForeignKey("dbo.Flights", "TakeoffAirport_AirportId", "dbo.Airports");
            DropForeignKey("dbo.Flights", "LandingAirport_AirportId", "dbo.Airports");
            DropForeignKey("dbo.Events", "FlightId", "dbo.Flights");
            DropForeignKey("dbo.Runways", "AirportId", "dbo.Airports");
            DropForeignKey("dbo.Pilots", "SquadronId", "dbo.Squadrons");
            DropForeignKey("dbo.Squadrons", "AirlineId", "dbo.Airlines");
            DropForeignKey("dbo.Engines", "AirplaneId", "dbo.Airplanes");
            DropForeignKey("dbo.Airplanes", "AirplaneTypeId", "dbo.AirplaneTypes");
            DropForeignKey("dbo.Airplanes", "AirlineId", "dbo.Airlines");
            DropIndex("dbo.Events", new[] { "FlightId" });
            DropIndex("dbo.Flights", new[] { "LandingAirport_AirportId" });
            DropIndex("dbo.Flights", new[] { "TakeoffAirport_AirportId" });
            DropIndex("dbo.EngineFlights", new[] { "FlightId" });
            DropIndex("dbo.Runways", new[] { "AirportId" });
            DropIndex("dbo.Pilots", new[] { "SquadronId" });
            DropIndex("dbo.Squadrons", new[] { "AirlineId" });
            DropIndex("dbo.Engines", new[] { "AirplaneId" });
            DropIndex("dbo.Airplanes", new[] { "AirlineId" });
            DropIndex("dbo.Airplanes", new[] { "AirplaneTypeId" });
            DropTable("dbo.Users");
            DropTable("dbo.Events");
            DropTable("dbo.Flights");
            DropTable("dbo.EngineFlights");
            DropTable("dbo.Runways");
            DropTable("dbo.Airports");
            DropTable("dbo.Pilots");
            DropTable("dbo.Squadrons");
            DropTable("dbo.Engines");
            DropTable("dbo.AirplaneTypes");
            DropTable("dbo.Airplanes");
            DropTable("dbo.Airlines");
        }
    }
}
