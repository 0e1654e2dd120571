using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CagedMath.Tests
{
    /// <summary>
    /// The start, profile, options, how-to-play and exit jobs, driven through the game's own
    /// screens. Entry indexes follow the menus: the profile screen lists the profiles, then
    /// Create, Delete, Exit/Back; the main menu Singleplayer, Multiplayer, Options, HowToPlay,
    /// ChangeProfile, Exit; the options Language, Music, Sounds, Fullscreen, Resolution, Back.
    /// </summary>
    [Collection("Game")]
    public class ProfileAndMenuTests
    {
        GameHarness game;

        public ProfileAndMenuTests(GameHarness game)
        {
            this.game = game;
            game.Restart();
        }

        void ChooseProfile(string name)
        {
            Storage.CreateNewProfile(name);
            game.Reload();
            game.Choose(0);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void GameStartsFullScreenOnBackgroundAndProfileScreen()
        {
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(ProfileChooseScreen) }, game.StartScreens);
            Assert.True(game.Graphics.IsFullScreen);
        }

        [Fact]
        public void CreateProfileByNameWithItsChecks()
        {
            game.Choose(0);
            game.TypeAndAccept("ann");
            Assert.Equal("ann", Assert.Single(Storage.GetProfiles()).Name);
            Assert.IsType<ProfileChooseScreen>(game.Top);

            // The rebuilt screen lists "ann" first, so Create is now entry 1.
            game.Choose(1);
            game.TypeAndAccept("");
            Assert.Equal("Name cannot be empty.", game.Message);
            game.Send(GameHarness.Press(Keys.Enter));

            game.Choose(1);
            game.TypeAndAccept("ANN");
            Assert.Equal("Profile with this name already exists.", game.Message);
            game.Send(GameHarness.Press(Keys.Enter));

            Storage.CreateNewProfile("bob");
            Storage.CreateNewProfile("cid");
            Storage.CreateNewProfile("dan");
            game.Choose(1);
            game.TypeAndAccept("eve");
            Assert.Equal("You can have only 4 profiles.", game.Message);
            Assert.Equal(4, Storage.GetProfiles().Count);
        }

        [Fact]
        public void DeleteProfileByNameAfterConfirmation()
        {
            Storage.CreateNewProfile("ann");
            game.Reload();

            game.Choose(2);
            game.TypeAndAccept("bob");
            Assert.Equal("There is no such profile.", game.Message);
            game.Send(GameHarness.Press(Keys.Enter));

            game.Choose(2);
            game.TypeAndAccept("ann");
            Assert.Equal("Are you sure you want delete that profile ?", game.Message);
            game.Send(GameHarness.Press(Keys.Enter));
            Assert.Empty(Storage.GetProfiles());
            Assert.IsType<ProfileChooseScreen>(game.Top);
        }

        [Fact]
        public void ChoosingProfileAppliesItsSettingsAndLanguage()
        {
            Storage.CreateNewProfile("ann");
            Global.SetActiveProfile(Global.AllProfiles[0]);
            Global.Fullscreen = false;
            Localization.CurrentLanguage = Localization.Language.Czech;
            Storage.SaveProfileChanges();
            Localization.CurrentLanguage = Localization.Language.English;
            game.Reload();

            game.Choose(0);
            Assert.IsType<MainMenuScreen>(game.Top);
            Assert.Equal("ann", Global.ActiveProfile.Name);
            Assert.Equal(Localization.Language.Czech, Localization.CurrentLanguage);
            Assert.False(game.Graphics.IsFullScreen);
        }

        [Fact]
        public void OptionsTakeEffectAndStayWithTheProfile()
        {
            ChooseProfile("ann");
            game.Choose(2);
            Assert.IsType<OptionsScreen>(game.Top);
            game.Choose(0);
            game.Choose(1);
            game.Choose(2);
            game.Choose(3);
            game.Choose(4);
            Assert.IsType<ResolutionMenuScreen>(game.Top);
            game.Choose(0);
            game.Send(GameHarness.Press(Keys.Escape));
            Assert.Equal(1024, game.Graphics.PreferredBackBufferWidth);
            Assert.False(game.Graphics.IsFullScreen);
            game.Send(GameHarness.Press(Keys.Escape));
            Assert.IsType<MainMenuScreen>(game.Top);

            game.Choose(4);
            game.Choose(0);
            Assert.Equal(Localization.Language.Czech, Localization.CurrentLanguage);
            Assert.False(Global.Music || Global.Sounds || Global.Fullscreen);
            Assert.Equal(new[] { 1024, 768 }, new[] { Global.Width, Global.Height });
        }

        [Fact]
        public void HowToPlayTurnsFivePagesAndQuitsToMainMenu()
        {
            ChooseProfile("ann");
            game.Choose(3);
            game.Settle();
            HowToPlayScreen howToPlay = Assert.IsType<HowToPlayScreen>(game.Top);
            FieldInfo index = typeof(HowToPlayScreen).GetField("index", BindingFlags.NonPublic | BindingFlags.Instance);

            game.Send(GameHarness.Press(Keys.Right));
            game.Send(GameHarness.Scroll(-120));
            game.Send(GameHarness.Click(Global.Width * 5 / 6, Global.Height * 673 / 720));
            game.Send(GameHarness.Click(Global.Width * 5 / 6, Global.Height * 673 / 720));
            game.Send(GameHarness.Press(Keys.Right));
            Assert.Equal(4, index.GetValue(howToPlay));
            game.Send(GameHarness.Press(Keys.Left));
            game.Send(GameHarness.Scroll(120));
            game.Send(GameHarness.Click(Global.Width / 6, Global.Height * 673 / 720));
            Assert.Equal(1, index.GetValue(howToPlay));

            game.Send(GameHarness.Press(Keys.Escape));
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void ChangeProfileAndExitWithConfirmation()
        {
            ChooseProfile("ann");
            game.Choose(4);
            Assert.IsType<ProfileChooseScreen>(game.Top);
            game.Send(GameHarness.Press(Keys.Escape));
            Assert.Equal("Are you sure you want to exit this game ?", game.Message);
            game.Send(GameHarness.Press(Keys.Escape));
            Assert.False(game.TakeExitRequest());
            game.Send(GameHarness.Press(Keys.Escape));
            game.Top.HandleInput(GameHarness.Press(Keys.Enter));
            Assert.True(game.TakeExitRequest());

            game.Reload();
            game.Choose(0);
            game.Choose(5);
            Assert.Equal("Are you sure you want to exit this game ?", game.Message);
            game.Top.HandleInput(GameHarness.Press(Keys.Enter));
            Assert.True(game.TakeExitRequest());
        }

        [Fact]
        public void SavedProfileChangesComeBackWithSetActiveProfile()
        {
            Storage.CreateNewProfile("ann");
            Global.SetActiveProfile(Global.AllProfiles[0]);
            Global.Music = false;
            Global.Width = 1280;
            Global.Challenges[3] = 7;
            Localization.SetNextLanguage();
            Storage.SaveProfileChanges();

            Global.SetActiveProfile(Global.GetDummy());
            Localization.SetNextLanguage();
            Assert.Equal("Back", Localization.GetString("Back"));
            Global.SetActiveProfile(Storage.GetProfiles().Single());
            Assert.Equal("Zpet", Localization.GetString("Back"));
            Assert.False(Global.Music);
            Assert.Equal(1280, Global.Width);
            Assert.Equal(7, Global.Challenges[3]);
        }
    }
}
