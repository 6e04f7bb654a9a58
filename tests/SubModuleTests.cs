/*
 * Checks that SubModule.xml in the test output has exactly one SubModule element, and that it
 * names Core's own assembly file and full type name. The example uses these two values to load
 * Core by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace FemaleTroops.Tests
{
    public class SubModuleTests
    {
        [Fact]
        public void NamesTheModulesOwnDllAndClass()
        {
            var subModule = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "SubModule.xml")).Descendants("SubModule").Single();

            Assert.Equal(typeof(Core).Assembly.GetName().Name + ".dll", subModule.Element("DLLName").Attribute("value").Value);
            Assert.Equal(typeof(Core).FullName, subModule.Element("SubModuleClassType").Attribute("value").Value);
        }
    }
}
