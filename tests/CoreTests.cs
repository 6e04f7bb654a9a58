/*
 * Runs Core on small rosters. Each test writes femaletroops.ini into its own temporary directory,
 * registers characters in a fresh Game and calls OnGameInitializationFinished. It then checks
 * IsFemale and, for helmets, the static MetaMesh table and the item's ArmorComponent. Together the
 * tests fix whom Core changes: never the player, any unit listed by id or culture, each kind only
 * under its own flag, a female unit with two kinds back to male under ToMale, and whether helmets
 * lose their meshes and cover.
 */
using System.IO;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Engine;
using Xunit;

namespace FemaleTroops.Tests
{
    public class CoreTests : InTempDirectory
    {
        private static readonly string[] KindFlags = { "DoHeroes", "DoInfantry", "DoSoldiers", "DoArchers", "DoCavalry" };

        /// <summary>
        /// Passing null as the culture leaves Culture null, for a unit with no culture.
        /// </summary>
        private static CharacterObject Unit(string id, string culture = "empire") =>
            new CharacterObject { StringId = id, Culture = culture == null ? null : new CultureObject { StringId = culture } };

        /// <summary>
        /// The ini must be written before Core runs, or Config writes and uses the defaults
        /// instead.
        /// </summary>
        private static void Run(string[] ini, params CharacterObject[] roster)
        {
            File.WriteAllLines("femaletroops.ini", ini);
            var game = new Game();
            foreach (var c in roster)
            {
                game.ObjectManager.RegisterObject(c);
            }

            new Core().OnGameInitializationFinished(game);
        }

        [Fact]
        public void PlayerCharacterNeverChanges()
        {
            var player = Unit("main_hero");
            player.IsPlayerCharacter = player.IsHero = true;

            // The player is listed by id and heroes are enabled, yet it must stay male.
            Run(new[] { "DoHeroes=true", "TargetUnits=main_hero" }, player);

            Assert.False(player.IsFemale);
        }

        [Fact]
        public void TargetsPickUnitsAndCulturesNarrowKinds()
        {
            var listed = Unit("Khuzait_Lord", "khuzait");
            var picked = Unit("imperial_recruit", "Empire");
            var otherCulture = Unit("battanian_volunteer", "battania");
            var noCulture = Unit("deserter", null);
            picked.IsSoldier = otherCulture.IsSoldier = noCulture.IsSoldier = true;

            // Khuzait_Lord has no kind set but is still changed, because listing by id ignores
            // kind flags and matches regardless of case. Culture Empire matches empire in the same
            // way. Battania and a null culture are skipped, even though soldiers are on by
            // default.
            Run(new[] { "TargetCultures=empire", "TargetUnits=khuzait_lord" }, listed, picked, otherCulture, noCulture);

            Assert.True(listed.IsFemale);
            Assert.True(picked.IsFemale);
            Assert.False(otherCulture.IsFemale);
            Assert.False(noCulture.IsFemale);
        }

        [Theory]
        [InlineData("DoHeroes")]
        [InlineData("DoInfantry")]
        [InlineData("DoSoldiers")]
        [InlineData("DoArchers")]
        [InlineData("DoCavalry")]
        public void EachKindFlagChangesOnlyItsKind(string flag)
        {
            var hero = Unit("hero");
            var looter = Unit("looter", "looters");
            var soldier = Unit("soldier");
            var archer = Unit("archer");
            var cavalry = Unit("cavalry");
            hero.IsHero = looter.IsInfantry = soldier.IsSoldier = archer.IsArcher = cavalry.IsMounted = true;
            var units = new[] { hero, looter, soldier, archer, cavalry };

            // For DoArchers this gives DoHeroes=false, DoInfantry=false, DoSoldiers=false,
            // DoArchers=true, DoCavalry=false.
            Run(KindFlags.Select(f => f + (f == flag ? "=true" : "=false")).ToArray(), units);

            // The units follow the order of KindFlags, so for DoArchers the expected sequence is
            // false, false, false, true, false. The looter counts as infantry, not soldier.
            Assert.Equal(KindFlags.Select(f => f == flag), units.Select(u => u.IsFemale));
        }

        [Fact]
        public void ToMaleChangesUnitOfTwoRulesToMale()
        {
            var horseArcher = Unit("khuzait_horse_archer");
            // Archers and cavalry are both on by default, so the unit matches two rules.
            horseArcher.IsArcher = horseArcher.IsMounted = horseArcher.IsFemale = true;

            Run(new[] { "ToMale=true" }, horseArcher);

            Assert.False(horseArcher.IsFemale);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HideHelmetClearsMeshesAndCover(bool hide)
        {
            // MetaMesh's table is static, so re-registering resets a count of 0 left by an earlier
            // test.
            MetaMesh.Register("helmet", 3);
            var helmet = new ItemObject
            {
                MultiMeshName = "helmet",
                ArmorComponent = new ArmorComponent(ArmorComponent.HairCoverTypes.All, ArmorComponent.BeardCoverTypes.All),
            };
            var helmeted = Unit("imperial_infantryman");
            var bareHeaded = Unit("imperial_recruit");
            helmeted.IsSoldier = bareHeaded.IsSoldier = true;
            helmeted.Equipment[EquipmentIndex.Head] = new EquipmentElement(helmet);

            Run(new[] { "HideHelmet=" + (hide ? "true" : "false") }, helmeted, bareHeaded);

            MetaMesh mesh = null;
            MetaMesh.GetMultiMesh("helmet", ref mesh);
            Assert.Equal(hide ? 0 : 3, mesh.MeshCount);
            // With hide, the covers become default, which is None, the first enum member.
            Assert.Equal(hide ? default : ArmorComponent.HairCoverTypes.All, helmet.ArmorComponent.HairCoverType);
            Assert.Equal(hide ? default : ArmorComponent.BeardCoverTypes.All, helmet.ArmorComponent.BeardCoverType);
            // A unit with an empty head slot is still changed.
            Assert.True(bareHeaded.IsFemale);
        }
    }
}
