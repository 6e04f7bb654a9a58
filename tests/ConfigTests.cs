/*
 * Checks Config.LoadFromFile against femaletroops.ini in a fresh working directory. With no file,
 * it writes one that loads back equal to the defaults; a hand-written file is read key by key; and
 * a line without exactly one equals sign throws.
 */
using System;
using System.IO;
using Xunit;

namespace FemaleTroops.Tests
{
    public class ConfigTests : InTempDirectory
    {
        [Fact]
        public void WithoutFileWritesDefaultsAndReadsThemBack()
        {
            var first = Config.LoadFromFile();

            Assert.True(File.Exists("femaletroops.ini"));
            // Non-strict, so the config may have members beyond those listed.
            Assert.Equivalent(new { HideHelmet = true, DoHeroes = false, DoInfantry = true, DoSoldiers = true, DoArchers = true,
                DoCavalry = true, ToMale = false, TargetCultures = new string[0], TargetUnits = new string[0] }, first);
            // Strict: the reloaded config must match the first in every member.
            Assert.Equivalent(first, Config.LoadFromFile(), strict: true);
        }

        [Fact]
        public void ReadsHandWrittenFile()
        {
            File.WriteAllLines("femaletroops.ini", new[]
            {
                "DoHeroes=true",
                "",
                "# my edits",
                "DoSoldiers=True",
                "DoArchers=1",
                "HideHelmet=false # true = Will hide the helmet",
                "TargetCultures=Battania; Khuzait ",
                "TargetUnits=",
                "ToMale = true",
            });

            var c = Config.LoadFromFile();

            Assert.True(c.DoHeroes);
            // Only the word true, once trimmed, sets a flag; True and 1 set it false, overriding
            // the default of true.
            Assert.False(c.DoSoldiers);
            Assert.False(c.DoArchers);
            Assert.False(c.HideHelmet);
            // A key that is absent keeps its default.
            Assert.True(c.DoCavalry);
            Assert.True(c.ToMale);
            // Values are split on semicolons, then trimmed and lowercased.
            Assert.Equal(new[] { "battania", "khuzait" }, c.TargetCultures);
            Assert.Empty(c.TargetUnits);
        }

        [Theory]
        [InlineData("DoHeroes")]
        [InlineData("DoHeroes=true=false")]
        public void StopsOnLineWithoutOneEquals(string line)
        {
            File.WriteAllLines("femaletroops.ini", new[] { line });

            var e = Assert.Throws<Exception>(() => Config.LoadFromFile());
            Assert.StartsWith("Unexpected line in config", e.Message);
        }
    }
}
