/*
 * The star catalogue and the Wikipedia page names built from it.
 */
using System.Linq;
using QuavaDor;
using Xunit;

namespace AlvoRia.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void EveryConstellationResolvesAndItsLinesJoinItsStars()
        {
            Assert.Equal(88, GALSARELConstellations.AllConstellations.Select(c => c.Name).Distinct().Count());
            foreach (Constellation constellation in GALSARELConstellations.AllConstellations)
            {
                Assert.DoesNotContain("Not found", GALSARELWebFilter.GetWebPage(constellation.Name, "a"));
                Assert.Equal(constellation.StartPoint.Count, constellation.EndPoint.Count);
                Assert.All(constellation.StartPoint.Concat(constellation.EndPoint), i => Assert.InRange(i, 0, constellation.Stars.Count - 1));
            }
        }

        [Fact]
        public void StarsHoldTheirCatalogueFacts()
        {
            Star vega = GALSARELConstellations.AllConstellations.Single(c => c.Name == "Lyra").Stars.Single(s => s.Name == "Vega");
            Assert.Equal(91262, vega.hR);
            Assert.Equal("a", vega.Bayer);
            Assert.True(vega.Wiki);
            Assert.Equal(15 * AlnoVio.GALSARELMath.Ddd(18, 36, 56) * System.Math.PI / 180, vega.rA, 1e-4);
            Assert.Equal(AlnoVio.GALSARELMath.Ddd(38, 47, 1) * System.Math.PI / 180, vega.dEC, 1e-4);
            Assert.Equal(0.03f, vega.magnitude);
            Assert.Equal('A', vega.SpecClass);

            // South of the equator by less than a degree: the sign stands on the minutes.
            Star mintaka = GALSARELConstellations.AllConstellations.Single(c => c.Name == "Orion").Stars.Single(s => s.hR == 25930);
            Assert.Equal(-AlnoVio.GALSARELMath.Ddd(0, 17, 57) * System.Math.PI / 180, mintaka.dEC, 1e-4);
        }

        [Fact]
        public void WebPageNamesStarsByLetterNumberAndGenitive()
        {
            Assert.Equal("Beta_Orionis", GALSARELWebFilter.GetWebPage("Orion", "b"));
            Assert.Equal("Alpha1_Centauri", GALSARELWebFilter.GetWebPage("Centaurus", "a1"));
            Assert.Equal("Alpha_Canum_Venaticorum", GALSARELWebFilter.GetWebPage("Canes Venatici", "a"));
            Assert.Equal("Alpha_Chamaeleontis", GALSARELWebFilter.GetWebPage("Chamaeleon", "a"));
            Assert.Equal("Alpha_Piscis_Austrini", GALSARELWebFilter.GetWebPage("Piscis Austrinus", "a"));
            Assert.Equal("Star name not found_Lyrae", GALSARELWebFilter.GetWebPage("Lyra", "f"));
            Assert.Equal("Alpha_Not found: Lyre", GALSARELWebFilter.GetWebPage("Lyre", "a"));
            Assert.Equal("", GALSARELWebFilter.GetWebPage("", ""));
        }
    }
}
