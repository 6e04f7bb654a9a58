// Plays the game's part, through the stand-in in stubs/TaleWorlds: starts the module that SubModule.xml names
// on a small roster, as the game does when it has initialised, and prints each character.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Engine;
using TaleWorlds.MountAndBlade;

// Reads the SubModule element of SubModule.xml beside the executable, then loads the DLL it names
// and creates the named class by reflection. It then builds a small world: three helmets are
// registered as multi-meshes in MetaMesh's static table, and seven characters are registered in a
// Game's object manager. After the module has run on that game, the characters are read back from
// the same manager and each helmet mesh is looked up again by name, so any change the module made
// to sex, mesh count or cover shows in the printed lines.
var subModule = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "SubModule.xml")).Descendants("SubModule").First();
// XElement.Element gives null for a missing element, so a missing element or attribute ends in a
// NullReferenceException here.
string Value(string name) => subModule.Element(name).Attribute("value").Value;
var dll = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, Value("DLLName")));
// Assembly.CreateInstance gives null when the DLL has no type of that name, and the module call
// below then fails.
var module = (MBSubModuleBase)dll.CreateInstance(Value("SubModuleClassType"));

ItemObject Helmet(string mesh, int meshCount)
{
    MetaMesh.Register(mesh, meshCount);
    return new ItemObject { MultiMeshName = mesh, ArmorComponent = new(ArmorComponent.HairCoverTypes.All, ArmorComponent.BeardCoverTypes.All) };
}
// The imperial helmet is shared by two characters, so one change to it shows on both.
var imperialHelmet = Helmet("imperial_helmet", 3);
var battanianHelmet = Helmet("battanian_helmet", 2);
var nomadCap = Helmet("nomad_cap", 1);
CultureObject empire = new() { StringId = "empire" }, battania = new() { StringId = "battania" },
    khuzait = new() { StringId = "khuzait" }, looters = new() { StringId = "looters" };

var game = new Game();
foreach (var c in new[]
{
    new CharacterObject { StringId = "main_hero", Culture = empire, IsHero = true, IsPlayerCharacter = true },
    new CharacterObject { StringId = "lord_battania", Culture = battania, IsHero = true, Equipment = { [EquipmentIndex.Head] = new(battanianHelmet) } },
    new CharacterObject { StringId = "imperial_infantryman", Culture = empire, IsSoldier = true, IsInfantry = true, Equipment = { [EquipmentIndex.Head] = new(imperialHelmet) } },
    new CharacterObject { StringId = "battanian_archer", Culture = battania, IsSoldier = true, IsArcher = true },
    new CharacterObject { StringId = "imperial_cavalryman", Culture = empire, IsSoldier = true, IsMounted = true, Equipment = { [EquipmentIndex.Head] = new(imperialHelmet) } },
    new CharacterObject { StringId = "khuzait_horse_archer", Culture = khuzait, IsSoldier = true, IsMounted = true, IsArcher = true, Equipment = { [EquipmentIndex.Head] = new(nomadCap) } },
    new CharacterObject { StringId = "looter", Culture = looters, IsInfantry = true },
})
{
    game.ObjectManager.RegisterObject(c);
}

// The module sees only the characters registered above this point.
module.OnGameInitializationFinished(game);

foreach (var c in game.ObjectManager.GetObjectTypeList<CharacterObject>())
{
    var head = c.Equipment.GetEquipmentFromSlot(EquipmentIndex.Head);
    var helmet = "no helmet";
    if (!head.IsEmpty)
    {
        MetaMesh mesh = null;
        MetaMesh.GetMultiMesh(head.Item.MultiMeshName, ref mesh);
        helmet = $"helmet {mesh.MeshCount} meshes, hair cover {head.Item.ArmorComponent.HairCoverType}, beard cover {head.Item.ArmorComponent.BeardCoverType}";
    }
    Console.WriteLine($"{c.StringId} {c.Culture.StringId} {(c.IsFemale ? "female" : "male")} {helmet}");
}
