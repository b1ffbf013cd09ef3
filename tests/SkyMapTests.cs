/*
 * Each job of the app, driven through the stand-in phone as a user would.
 */
using System;
using System.Linq;
using AlnoVio;
using QuavaDor;
using Xunit;

namespace AlvoRia.Tests
{
    public class SkyMapTests
    {
        const string Start = "tap button1\nframes 4", Pole = "motion 0 -138.14 0\nframes 4";
        const string ManualMode = "touch doubletap 240 400\nframes 2\ntap AllowAccelerometerToggle\nback\nframes 2";

        [Fact]
        public void StartShowsTheFirstPageAndItsButtonOpensTheSkyMap()
        {
            Phone phone = new Phone();
            string output = phone.Run("show", Start, "screenshot sky.png", "show");

            Assert.StartsWith("Page: /MainPage.xaml\n  ApplicationTitle: SKY MAP\n  PageTitle: main page\n  button1: Start\n", output);
            // Launching has loaded the settings: screen lock is on by default.
            Assert.Contains("Idle detection: Disabled\nPage: /GamePage.xaml", output);
            Assert.True(phone.Screenshot("sky.png").Count(0, 255, 255) > 0);
        }

        [Fact]
        public void SkyMapDrawsStarsLinesNamesGridAndHorizon()
        {
            Phone phone = new Phone();
            phone.Run(Start, "screenshot north.png", Pole, "screenshot pole.png");
            Screen north = phone.Screenshot("north.png"), pole = phone.Screenshot("pole.png");

            Assert.Equal(400, north.HorizonRow());
            Assert.True(north.Count(69, 112, 114) > 500, "grid");
            Assert.Equal(-1, pole.HorizonRow());
            Assert.True(pole.Count(241, 249, 98) > 50, "Polaris, class G");
            Assert.True(pole.Count(255, 255, 255) > 300, "lines and names");
            Assert.True(pole.Count(240, 128, 128) > 30, "star names");
            // The hour labels stand at the top edge, where the meridians cross it.
            Assert.True(pole.Count(top: 0, bottom: 14) > 2 * pole.Count(top: 14, bottom: 28), "hour labels");
        }

        [Fact]
        public void MotionReadingTurnsTheView()
        {
            Phone phone = new Phone();
            phone.Run(Start, "motion 0 -95 0", "frames 2", "screenshot up.png");

            // Five degrees up, the horizon lies F tan 5 deg below the centre, F = 466.5 / tan 15 deg.
            Assert.InRange(phone.Screenshot("up.png").HorizonRow(), 550, 554);
        }

        [Fact]
        public void DragTurnsTheViewOnlyInManualMode()
        {
            Phone phone = new Phone();
            phone.Run(Start, "touch drag 0 100", "frames 2", "screenshot sensor.png",
                ManualMode, "touch drag 0 100", "frames 2", "screenshot manual.png", "motion 0 -90 0", "frames 2", "screenshot still.png");

            Assert.Equal(400, phone.Screenshot("sensor.png").HorizonRow());
            Assert.InRange(phone.Screenshot("manual.png").HorizonRow(), 573, 577);
            Assert.InRange(phone.Screenshot("still.png").HorizonRow(), 573, 577);
        }

        [Fact]
        public void PinchZoomsWithinFifteenToThirtyDegrees()
        {
            Phone phone = new Phone();
            phone.Run(Start, "motion 0 -95 0", Phone.Repeat("touch pinch in", 70), "frames 2", "screenshot wide.png",
                Phone.Repeat("touch pinch out", 70), "frames 2", "screenshot narrow.png");

            Assert.InRange(phone.Screenshot("wide.png").HorizonRow(), 469, 472);
            Assert.InRange(phone.Screenshot("narrow.png").HorizonRow(), 550, 554);
        }

        [Fact]
        public void TapOnAStarSelectsItAndItsWikiLinkOpensTheBrowser()
        {
            Phone phone = new Phone();
            phone.Run(Start, Pole, "touch tap 240 400", "frames 20", "screenshot selected.png");
            string output = phone.Run(Start, Pole, "touch tap 240 400", "frames 20", phone.Screenshot("selected.png").WikiLink(), "frames 2", "show");

            Assert.Contains("Browser: http://en.m.wikipedia.org/wiki?search=Alpha_Ursae_Minoris\nPage: /BrowserPage.xaml\n", output);
        }
    }
}
