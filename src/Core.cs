/*
 * Once game initialization finishes, loads the settings and rewrites the gender of selected
 * non-player characters, optionally stripping their helmets. Units named in TargetUnits are
 * collected first, and then units that match each enabled category and pass the culture filter are
 * added. The combined list is deduplicated by id before each unit is changed.
 */
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using TaleWorlds.Core;
using TaleWorlds.MountAndBlade;
using TaleWorlds.Engine;
using TaleWorlds.CampaignSystem;

namespace FemaleTroops
{
    public class Core : MBSubModuleBase
    {
        /// <summary>
        /// These are looked up once so that HideHelmet can set both cover types on an item's armor
        /// component through reflection.
        /// </summary>
        private static readonly PropertyInfo hairCoverTypeProperty = typeof(ArmorComponent).GetProperty(nameof(ArmorComponent.HairCoverType));
        private static readonly PropertyInfo beardCoverTypeProperty = typeof(ArmorComponent).GetProperty(nameof(ArmorComponent.BeardCoverType));

        public override void OnGameInitializationFinished(Game game)
        {
            base.OnGameInitializationFinished(game);

            ApplyToGame(game);
        }

        private void ApplyToGame(Game g)
        {
            var config = Config.LoadFromFile();

            var list = g.ObjectManager.GetObjectTypeList<CharacterObject>().Where(c => !c.IsPlayerCharacter);

            var targets = new List<CharacterObject>();

            // These are collected before the culture filter is applied, so a listed unit is
            // changed whatever its culture.
            targets.AddRange(list.Where(c => config.TargetUnits.Contains(c.StringId.ToLower())));

            if (config.TargetCultures.Length > 0)
            {
                // Culture ids are lowercased to match the lowercased config entries.
                list = list.Where(c => c.Culture != null && config.TargetCultures.Contains(c.Culture.StringId.ToLower()));
            }

            // Categories can overlap, so a unit that is both an archer and mounted is added twice.
            // The duplicates are removed below.
            if (config.DoHeroes)
            {
                targets.AddRange(list.Where(c => c.IsHero));
            }

            if (config.DoArchers)
            {
                targets.AddRange(list.Where(c => c.IsArcher));
            }

            if (config.DoInfantry)
            {
                targets.AddRange(list.Where(c => c.IsInfantry));
            }

            if (config.DoSoldiers)
            {
                targets.AddRange(list.Where(c => c.IsSoldier));
            }

            if (config.DoCavalry)
            {
                targets.AddRange(list.Where(c => c.IsMounted));
            }

            foreach (var tg in targets.DistinctBy(c => c.StringId))
            {
                tg.IsFemale = !config.ToMale;

                if (config.HideHelmet)
                {
                    HideHelmet(tg);
                }
            }
        }

        private void HideHelmet(BasicCharacterObject c)
        {
            var eq = c.Equipment.GetEquipmentFromSlot(EquipmentIndex.Head);
            if (eq.IsEmpty)
            {
                return;
            }

            var obj = eq.Item;

            // Clears the meshes of the helmet's named multi-mesh, then resets both cover types on
            // the armor component to each enum's default value.
            MetaMesh multiMesh = null;
            MetaMesh.GetMultiMesh(obj.MultiMeshName, ref multiMesh);
            multiMesh.ClearMeshes();
            hairCoverTypeProperty.SetValue(obj.ArmorComponent, default(ArmorComponent.HairCoverTypes));
            beardCoverTypeProperty.SetValue(obj.ArmorComponent, default(ArmorComponent.BeardCoverTypes));
        }
    }
}
