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
            phone.Run(Start, "motion 0 -95 0", "frames 2", "screenshot up.png",
                "touch doubletap 240 400", "frames 2", "motion 0 -90 0", "frames 2", "back", "frames 2", "screenshot back.png");

            // Five degrees up, the horizon lies F tan 5 deg below the centre, F = 466.5 / tan 15 deg.
            Assert.InRange(phone.Screenshot("up.png").HorizonRow(), 550, 554);
            // A reading while Settings is shown doesn't reach the sky map.
            Assert.InRange(phone.Screenshot("back.png").HorizonRow(), 550, 554);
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
            string output = new Phone().Run(Start, Pole, "touch tap 240 400", "frames 20", phone.Screenshot("selected.png").WikiLink(), "frames 2", "show");

            Assert.Contains("Browser: http://en.m.wikipedia.org/wiki?search=Alpha_Ursae_Minoris\nPage: /BrowserPage.xaml\n", output);
        }

        [Fact]
        public void TapOnABodyTheViewIsTurnedToShowsItsNameAndWikiLink()
        {
            const double Deg = Math.PI / 180;
            double mjd = Time.GetMJDNow(), T = (mjd - 51544.5) / 36525;
            string text;
            double[] distance;
            Vec3D[] planets = PlanPos.GetPlanetsCoordinates(T, true, out text, out distance);
            string[] names = { "Sun", "Mercury", "Venus", "Earth", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto", "Moon" };
            Vec3D[] bodies = planets.Append(Moon.MoonEqu(T)).Select(v => v / Vec3D.Norm(v)).ToArray();
            Mat3D PN = PrecNut.NutMatrix(T) * PrecNut.PrecMatrix_Equ(0, T);
            Vec3D[] stars = GALSARELConstellations.AllConstellations.SelectMany(c => c.Stars).Select(s => PN * new Vec3D(new Polar(s.rA, s.dEC))).ToArray();
            Func<Vec3D, Vec3D, double> angle = (a, b) => Math.Acos(Vec3D.Dot(a, b) / Vec3D.Norm(a) / Vec3D.Norm(b));
            Vec3D[] nearestStar = bodies.Select(b => stars.OrderBy(s => angle(s, b)).First()).ToArray();
            double[] starGap = bodies.Select((b, i) => angle(nearestStar[i], b)).ToArray();
            Func<int, double, bool> alone = (i, radius) => i != 3 && bodies.Where((v, j) => j != i && j != 3).All(v => angle(v, bodies[i]) > radius);
            // A body with no star or other body within 3 deg, so that the tap can only mean it.
            int body = Enumerable.Range(0, bodies.Length).First(i => alone(i, 3 * Deg) && starGap[i] > 3 * Deg);
            // A body whose nearest star lies 1.5 to 6 deg away: in the widest view a tap 0.4 of the way
            // to that star has both within reach, and the body is the nearer.
            int near = Enumerable.Range(0, bodies.Length).First(i => alone(i, 12 * Deg) && starGap[i] > 1.5 * Deg && starGap[i] < 6 * Deg);

            string Select(Vec3D direction, string zoom)
            {
                double Az, h;
                // The sky map draws the sky of 66 s later (GMST_delta), so the view is turned for then.
                Time.GetHandAzFromEqu(mjd + 66 / 86400.0, GALSARELMath.Ddd(48, 8, 24) * Deg, GALSARELMath.Ddd(11, 34, 48) * Deg,
                    direction.GetElement(pol_index.phi), direction.GetElement(pol_index.theta), out Az, out h);
                string[] turn = { Start, ManualMode, zoom, FormattableString.Invariant($"touch drag {-Az * 1000} {h * 1000}"), "frames 4", "screenshot body.png", "touch tap 240 400", "frames 20" };
                Phone phone = new Phone();
                phone.Run(turn.Append("screenshot selected.png").ToArray());
                Assert.True(phone.Screenshot("body.png").Count(255, 105, 180) > 8, "a body's name");
                return new Phone().Run(turn.Append(phone.Screenshot("selected.png").WikiLink()).Append("frames 2").ToArray());
            }

            Assert.Contains("Browser: http://en.m.wikipedia.org/wiki?search=" + names[body] + "\n", Select(bodies[body], "frames 1"));
            Assert.Contains("Browser: http://en.m.wikipedia.org/wiki?search=" + names[near] + "\n",
                Select(0.6 * bodies[near] + 0.4 * nearestStar[near], Phone.Repeat("touch pinch in", 70)));
        }

        [Fact]
        public void DoubleTapOpensSettingsWhoseTogglesChangeTheFlags()
        {
            Phone phone = new Phone();
            string output = phone.Run(Start, "touch doubletap 240 400", "frames 2", "show", "tap ScreenLockToggle", "tap ShowHorizonToggle", "show",
                "back", "frames 2", "screenshot sky.png", "touch doubletap 240 400", "frames 2", "show", "tap ResetToDefaultButton", "show");
            string[] shown = output.Split("Page: ");

            Assert.Contains("/Settings.xaml\n  NightModeToggle: False\n  NightModeTextBlock: Off\n  AllowAccelerometerToggle: False\n", shown[1]);
            Assert.Contains("  ScreenLockToggle: True\n  ScreenLockTextBlock: On\n", shown[1]);
            Assert.Contains("  ShowHorizonToggle: True\n  ShowHorizonOn: On\n", shown[1]);
            Assert.EndsWith("Idle detection: Enabled\n", shown[1]);
            Assert.Contains("  ScreenLockToggle: False\n  ScreenLockTextBlock: Off\n", shown[2]);
            Assert.Contains("  ShowHorizonToggle: False\n  ShowHorizonOn: Off\n", shown[2]);
            Assert.Equal(-1, phone.Screenshot("sky.png").HorizonRow());
            Assert.Contains("  ShowHorizonToggle: False\n", shown[3]);
            Assert.EndsWith("Idle detection: Disabled\n", shown[3]);
            Assert.Contains("  ScreenLockToggle: True\n  ScreenLockTextBlock: On\n", shown[4]);
            Assert.Contains("  ShowHorizonToggle: True\n  ShowHorizonOn: On\n", shown[4]);
        }

        [Fact]
        public void FacebookAndTwitterButtonsOpenTheirPages()
        {
            Phone phone = new Phone();
            string output = phone.Run(Start, "touch doubletap 240 400", "frames 2", "tap facebook", "show", "back", "tap twitter", "show");

            Assert.Contains("Browser: http://www.facebook.com/ExampleSkyMap\nPage: /Facebook.xaml\n", output);
            Assert.Contains("Browser: http://twitter.com/ExampleSkyMap\nPage: /Facebook.xaml\n", output);
        }

        [Fact]
        public void LocationFixMovesTheObserverUnlessLocationIsNotAllowed()
        {
            Phone phone = new Phone();
            string allowed = phone.Run(Start, Pole, "screenshot munich.png", "gps -33.9 18.4", "frames 4", "screenshot capetown.png",
                "touch doubletap 240 400", "frames 2", "show");
            string refused = phone.Run(Start, "touch doubletap 240 400", "frames 2", "tap AllowLocationServiceToggle", "back", Pole,
                "screenshot before.png", "gps -33.9 18.4", "frames 4", "screenshot after.png", "touch doubletap 240 400", "frames 2", "show");

            // At the pole the meridians meet; Cape Town looks at the equator's sparse grid instead.
            Assert.True(phone.Screenshot("munich.png").Count() > phone.Screenshot("capetown.png").Count() + 3000);
            Assert.Contains("  ShowLatitude: -33.900\n  ShowLongitude: 18.400\n  GeoStatusOn: Geo coordinates are obtained\n", allowed);
            int before = phone.Screenshot("before.png").Count();
            Assert.InRange(phone.Screenshot("after.png").Count(), before * 0.95, before * 1.05);
            Assert.Contains("  ShowLatitude: \n  ShowLongitude: \n  GeoStatusOn: Geo coordinates are not obtained\n", refused);
        }

        [Fact]
        public void SettingsSavedAtClosingAndDeactivatedAreReadAgain()
        {
            Phone phone = new Phone();
            phone.Run(Start, "touch doubletap 240 400", "frames 2", "tap NightModeToggle");
            string output = phone.Run(Start, "touch doubletap 240 400", "frames 2", "show",
                "tap NightModeToggle", "deactivate", "tap NightModeToggle", "activate", "back", "frames 2", "touch doubletap 240 400", "frames 2", "show");
            string[] shown = output.Split("Page: ");

            Assert.Contains("  NightModeToggle: True\n", shown[1]);
            Assert.Contains("  NightModeToggle: False\n", shown[2]);
        }

        [Fact]
        public void FifthStartOfTheTrialAsksToBuyCancelLeavesManualSteering()
        {
            Phone phone = new Phone();
            string output = phone.Run(Phone.Repeat(Start + "\nback", 4), Start, "answer 1", "touch drag 0 100", "motion 0 -95 0", "frames 2",
                "screenshot trial.png", "back", Start, "answer 0");

            Assert.Contains("MessageBox: Trial version is expired: Click OK to buy the full version.", output);
            Assert.Equal(2, output.Split("Trial version is expired").Length - 1);
            Assert.InRange(phone.Screenshot("trial.png").HorizonRow(), 573, 577);
            Assert.EndsWith("Marketplace: opened\n", output);
        }
    }
}
