using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using com.AchievementSystem;
using com.InAppPurchaseSystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// Stands in for the values Unity's scene and assets held for the managers: the inspector fields of
/// DataManager, the powers asset, the IAP assets in Resources, the achievements asset and the wheel's
/// prize list. They ship as JSON files in Data/ beside the game and are read here the way Unity's
/// serializer fills objects: public fields and [SerializeField] ones, by name; art references stay
/// empty or get a blank placeholder. The host's scene builder calls these before the scene wakes.
/// </summary>
public static class GameDataDefaults
{
    /// <summary>The remote config's default values, under "config"; the Firebase stand-in is seeded from it.</summary>
    public const string RemoteConfigFile = "Data/RemoteConfigDefaults.json";
    public const string PowersFile = "Data/Powers.json";
    public const string DataManagerFile = "Data/DataManager.json";
    public const string IAPProductsFile = "Data/IAPProducts.json";
    public const string AchievementsFile = "Data/Achievements.json";
    public const string WheelPrizesFile = "Data/WheelPrizes.json";

    /// <summary>The Resources paths IAPManager loads its two assets from.</summary>
    public const string IAPProductsResource = "IAPProducts";
    public const string DefaultIAPDataResource = "DefaultIAPProductDetails";

    /// <summary>The folder the Data/ files are read from: beside the game's assembly.</summary>
    public static string Folder = AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>
    /// DataManager's inspector values: its powers asset (powerUpgradeData), its default room, ads and
    /// wheel lists (the remote config's defaults) and its level tables.
    /// </summary>
    public static void ApplyTo(DataManager dataManager)
    {
        dataManager.powerUpgradeData = LoadPowers();
        JObject config = LoadRemoteConfig();
        Populate(dataManager, new JObject(
            new JProperty("defaultNetworkRoomTypes", config["rooms"]),
            new JProperty("defaultAdsProperties", config["ads"]),
            new JProperty("defaltWheelOfFortuneData", config["wheelOfFortune"])));
        Populate(dataManager, Read(DataManagerFile));
    }

    /// <summary>AchievementManager's achievements asset.</summary>
    public static void ApplyTo(AchievementManager achievementManager)
    {
        achievementManager.data = LoadAchievementData();
    }

    /// <summary>Registers the two assets IAPManager loads from Resources.</summary>
    public static void RegisterResources()
    {
        Resources.Register(IAPProductsResource, LoadIAPProducts());
        Resources.Register(DefaultIAPDataResource, LoadDefaultIAPData());
    }

    /// <summary>The "config" node of the remote config defaults: powerUpgrades, rooms, ads, wheelOfFortune, iap.</summary>
    public static JObject LoadRemoteConfig()
    {
        return (JObject)Read(RemoteConfigFile)["config"];
    }

    public static PowersScriptableObject LoadPowers()
    {
        PowersScriptableObject asset = ScriptableObject.CreateInstance<PowersScriptableObject>();
        asset.name = "PowersData";
        Populate(asset, Read(PowersFile));
        foreach (Power power in asset.powers)
        {
            // The power icons are art: each is a blank placeholder.
            power.icon = Resources.Load<Sprite>("PowerIcons/" + power.type);
        }
        return asset;
    }

    public static IAPProductObject LoadIAPProducts()
    {
        IAPProductObject asset = ScriptableObject.CreateInstance<IAPProductObject>();
        asset.name = IAPProductsResource;
        Populate(asset, Read(IAPProductsFile));
        return asset;
    }

    /// <summary>The shop values before the remote config answers: the remote config defaults' "iap" list.</summary>
    public static DefaultIAPDataScriptableObject LoadDefaultIAPData()
    {
        DefaultIAPDataScriptableObject asset = ScriptableObject.CreateInstance<DefaultIAPDataScriptableObject>();
        asset.name = DefaultIAPDataResource;
        Populate(asset, new JObject(new JProperty("iapDefaultData", LoadRemoteConfig()["iap"])));
        return asset;
    }

    public static AchievementData LoadAchievementData()
    {
        AchievementData asset = ScriptableObject.CreateInstance<AchievementData>();
        asset.name = "AchievementData";
        Populate(asset, Read(AchievementsFile));
        return asset;
    }

    /// <summary>
    /// The wheel's slots, in wheel order (SpinWheel.prize): one per WheelOfFortuneContentTypes. Each
    /// slot's rewardImage is a scene object the builder sets.
    /// </summary>
    public static List<Reward> LoadWheelPrizes()
    {
        return (List<Reward>)Read(WheelPrizesFile).ToObject(typeof(List<Reward>), Serializer());
    }

    /// <summary>Sets the target's serialized fields named in the JSON object.</summary>
    public static void Populate(object target, JToken values)
    {
        using (JsonReader reader = values.CreateReader())
        {
            Serializer().Populate(reader, target);
        }
    }

    static JToken Read(string file)
    {
        return JToken.Parse(File.ReadAllText(Path.Combine(Folder, file)));
    }

    static JsonSerializer Serializer()
    {
        return JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldsResolver(),
            MissingMemberHandling = MissingMemberHandling.Error,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });
    }

    /// <summary>
    /// Unity's rules for what is serialized: instance fields that are public or marked
    /// [SerializeField], not [NonSerialized], and no properties. Objects are made with their
    /// parameterless constructor, or without a constructor when they have none, as Unity does.
    /// References to engine objects (sprites, images) are not data and are left out.
    /// </summary>
    class SerializedFieldsResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                        continue;
                    members.Add(field);
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsValueType && !objectType.IsAbstract)
            {
                ConstructorInfo parameterless = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (parameterless != null)
                    contract.DefaultCreator = () => parameterless.Invoke(null);
                else
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
                contract.OverrideCreator = null;
            }
            return contract;
        }
    }
}
