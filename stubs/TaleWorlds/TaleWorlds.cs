// A plain stand-in for the game's TaleWorlds assemblies, which can't be had here: only the members that
// FemaleTroops and its example call, and the calls the example needs to play the game's part.
using System;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.Core;

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        public virtual void OnGameInitializationFinished(Game game)
        {
        }
    }
}

namespace TaleWorlds.Core
{
    public class Game
    {
        public MBObjectManager ObjectManager { get; } = new MBObjectManager();
    }

    public class MBObjectManager
    {
        private readonly List<object> objects = new List<object>();

        public void RegisterObject(object obj) => objects.Add(obj);

        public List<T> GetObjectTypeList<T>() => objects.OfType<T>().ToList();
    }

    public class BasicCharacterObject
    {
        public string StringId { get; set; }
        public bool IsFemale { get; set; }
        public Equipment Equipment { get; } = new Equipment();
    }

    public enum EquipmentIndex
    {
        Head
    }

    public class Equipment
    {
        private readonly Dictionary<EquipmentIndex, EquipmentElement> slots = new Dictionary<EquipmentIndex, EquipmentElement>();

        public EquipmentElement this[EquipmentIndex index] { set => slots[index] = value; }

        public EquipmentElement GetEquipmentFromSlot(EquipmentIndex index)
        {
            slots.TryGetValue(index, out var element);
            return element;
        }
    }

    public struct EquipmentElement
    {
        public EquipmentElement(ItemObject item) => Item = item;

        public ItemObject Item { get; }
        public bool IsEmpty => Item == null;
    }

    public class ItemObject
    {
        public string MultiMeshName { get; set; }
        public ArmorComponent ArmorComponent { get; set; }
    }

    public class ArmorComponent
    {
        public enum HairCoverTypes { None, All }
        public enum BeardCoverTypes { None, All }

        public ArmorComponent(HairCoverTypes hairCoverType, BeardCoverTypes beardCoverType)
        {
            HairCoverType = hairCoverType;
            BeardCoverType = beardCoverType;
        }

        public HairCoverTypes HairCoverType { get; private set; }
        public BeardCoverTypes BeardCoverType { get; private set; }
    }

    public static class Extensions
    {
        /// <summary>Keeps the first element of each key.</summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (seen.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }
    }
}

namespace TaleWorlds.CampaignSystem
{
    public class CultureObject
    {
        public string StringId { get; set; }
    }

    public class CharacterObject : BasicCharacterObject
    {
        public bool IsPlayerCharacter { get; set; }
        public CultureObject Culture { get; set; }
        public bool IsHero { get; set; }
        public bool IsInfantry { get; set; }
        public bool IsSoldier { get; set; }
        public bool IsArcher { get; set; }
        public bool IsMounted { get; set; }
    }
}

namespace TaleWorlds.Engine
{
    public class MetaMesh
    {
        private static readonly Dictionary<string, MetaMesh> meshes = new Dictionary<string, MetaMesh>();

        public int MeshCount { get; private set; }

        /// <summary>Registers, under its name, a multi-mesh made of meshCount meshes.</summary>
        public static void Register(string name, int meshCount) => meshes[name] = new MetaMesh { MeshCount = meshCount };

        public static void GetMultiMesh(string name, ref MetaMesh multiMesh) => meshes.TryGetValue(name, out multiMesh);

        public void ClearMeshes() => MeshCount = 0;
    }
}
