/*
 * Runs two lobby screens of the one running game against each other over a local TCP connection.
 * The host lobby sits on the harness's screen manager and the client lobby on a second
 * ScreenManager added as a game component, so every game.Step updates both. Screen state is read
 * and set through private fields by reflection. Network frames cross on background threads, so
 * checks wait with Until, which steps frames until a condition holds. Open, Join and Start build
 * the shared starting states, and Dispose quits both lobbies so the next test starts clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Generator;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CagedMath.Tests
{
    /// <summary>
    /// The multiplayer jobs: the host "alice" on the harness's screen manager, the client "bob" on
    /// a second screen manager of the same game, talking over the Lidgren stand-in on the lobby's
    /// port. The lobby's IP address URL points at a local file instead of an outside service.
    /// </summary>
    [Collection("Game")]
    public class MultiplayerTests : IDisposable
    {
        GameHarness game;
        ScreenManager clients;
        MultiplayerLobbyScreen host, client;

        /// <summary>
        /// Restart empties the store. Reload is needed after creating the profile so the profile
        /// screen lists it, and Choose(0) then presses Enter on its first entry.
        /// </summary>
        public MultiplayerTests(GameHarness game)
        {
            this.game = game;
            game.Restart();
            Storage.CreateNewProfile("alice");
            game.Reload();
            game.Choose(0);

            string ip = Path.Combine(Path.GetTempPath(), "cagedmath-tests-ip.txt");
            File.WriteAllText(ip, "127.0.0.1");
            Environment.SetEnvironmentVariable("CAGEDMATH_IP_URL", new Uri(ip).AbsoluteUri);

            // Adding the second manager as a component is what makes each game frame update it
            // alongside the harness's manager.
            clients = new ScreenManager(game.Game, game.Graphics);
            game.Game.Components.Add(clients);
        }

        /// <summary>
        /// Either lobby field stays null if the test never got that far. The harness's own screens
        /// are reset by the next constructor's Restart.
        /// </summary>
        public void Dispose()
        {
            if (host != null) host.Quit();
            if (client != null) client.Quit();
            game.Game.Components.Remove(clients);
        }

        /// <summary>
        /// Walks from the runtime type up through its base types, because GetField with NonPublic
        /// and Instance does not return private fields declared on a base class, such as
        /// MenuScreen's selectedEntry. A name that no type in the chain declares ends in a
        /// NullReferenceException once t passes object.
        /// </summary>
        static T Get<T>(object o, string field)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                    return (T)f.GetValue(o);
            }
        }

        /// <summary>
        /// Screens on their way out are skipped, so a message box that is closing no longer counts
        /// as the top.
        /// </summary>
        static GameScreen TopOf(ScreenManager manager)
        {
            return manager.GetScreens().Last(s => !s.IsExiting);
        }

        /// <summary>
        /// Returns null while the top is not a message box, so the comparisons in Until stay false
        /// until the box appears.
        /// </summary>
        static string MessageOf(ScreenManager manager)
        {
            GameScreen top = TopOf(manager);
            return top is MessageBoxScreen ? Get<string>(top, "message") : null;
        }

        /// <summary>
        /// Lines are rendered with GetMessageInLanguage, so the expected English text depends on
        /// Localization.CurrentLanguage, which Restart sets to English.
        /// </summary>
        static List<string> Chat(MultiplayerLobbyScreen lobby)
        {
            return Get<List<ChatMessage>>(lobby, "chat").Select(m => m.GetMessageInLanguage()).ToList();
        }

        /// <summary>Runs frames until the condition holds (the messages cross on other threads).</summary>
        void Until(Func<bool> condition)
        {
            // Allows at most 600 frames with a 2 ms sleep each. The sleep gives the connection
            // threads time to queue their frames.
            for (int i = 0; i < 600 && !condition(); i++)
            {
                game.Step();
                System.Threading.Thread.Sleep(2);
            }
            // Checks the condition once more, so running out of frames fails the test instead of
            // passing silently.
            Assert.True(condition());
        }

        /// <summary>
        /// Clicks the rectangle's centre. For example, Rectangle(100, 50, 40, 20) is clicked at
        /// (120, 60), with the last pointer position at (121, 61).
        /// </summary>
        void Click(GameScreen screen, Rectangle r)
        {
            screen.HandleInput(GameHarness.Click(r.Center.X, r.Center.Y));
            game.Settle();
        }

        /// <summary>Types the text key by key (released keys) and releases Enter.</summary>
        void Type(GameScreen screen, string text)
        {
            foreach (char c in text)
            {
                // Letters and digits cast directly, because Keys.A to Keys.Z and Keys.D0 to
                // Keys.D9 share their codes with 'A' to 'Z' and '0' to '9'. Space and period need
                // their own keys.
                Keys key = c == ' ' ? Keys.Space : c == '.' ? Keys.OemPeriod : (Keys)char.ToUpperInvariant(c);
                screen.HandleInput(GameHarness.Release(key));
                game.Step();
            }
            // Enter is released without a frame of its own; the caller's next Step or Until runs
            // it.
            screen.HandleInput(GameHarness.Release(Keys.Enter));
        }

        /// <summary>
        /// The host opens its lobby from the menus; with a client, bob joins it and both know
        /// each other.
        /// </summary>
        void Open(bool withClient)
        {
            // Entry 1 of the menu the constructor reached opens the multiplayer type menu, and
            // entry 0 there opens the host lobby.
            game.Choose(1);
            Assert.IsType<MultiplayerTypeMenuScreen>(game.Top);
            game.Choose(0);
            Until(() => game.Top is MultiplayerLobbyScreen);
            host = (MultiplayerLobbyScreen)game.Top;
            if (withClient)
            {
                client = Join("bob");
                // Waiting for exactly one chat line as well as the host name makes every test
                // start from a known chat holding only the join line.
                Until(() => Get<string>(client, "hostName") == "alice" && Chat(client).Count == 1);
            }
        }

        MultiplayerLobbyScreen Join(string name)
        {
            // The lobby is built while the temporary profile is active and the host profile is
            // restored right after, so only the new lobby carries the given name.
            PlayerProfile alice = Global.ActiveProfile;
            Global.ActiveProfile = new PlayerProfile { Name = name };
            MultiplayerLobbyScreen lobby = new MultiplayerLobbyScreen("127.0.0.1");
            Global.ActiveProfile = alice;
            clients.AddScreen(lobby, PlayerIndex.One);
            return lobby;
        }

        /// <summary>Bob gets ready and alice starts: both get the game.</summary>
        void Start()
        {
            Click(client, Get<Rectangle>(client, "startRectangle"));
            // The host's start button only starts a ready client, so the second click must wait
            // until readiness has reached the host.
            Until(() => Get<bool>(host, "clientReady"));
            Click(host, Get<Rectangle>(host, "startRectangle"));
            Until(() => game.Top is MultiplayerGame && TopOf(clients) is MultiplayerGame);
        }

        [Fact]
        public void HostOpensTheLobbyAndShowsItsIP()
        {
            Open(false);
            Until(() => Get<string>(host, "hostIP") == "127.0.0.1");
            Assert.Equal("alice", Get<string>(host, "hostName"));
        }

        [Fact]
        public void ClientJoinsAndBothShowBothNames()
        {
            Open(true);
            Until(() => Get<string>(client, "hostIP") == "127.0.0.1");
            Assert.Equal("bob", Get<string>(host, "clientName"));
            Assert.Equal("bob", Get<string>(client, "clientName"));
            Assert.Equal(new[] { "bob entered the lobby" }, Chat(host));
            Assert.Equal(new[] { "bob entered the lobby" }, Chat(client));
        }

        [Fact]
        public void SecondClientIsRefusedAsLobbyOccupied()
        {
            Open(true);
            // Bob stays connected; nobody reads his messages any more.
            clients.RemoveScreen(client);
            client = Join("carl");
            Until(() => MessageOf(clients) == "Lobby is occupied by another player.");
            // After the refusal, the host's name and chat must be unchanged: a refused join adds
            // no line.
            game.Settle();
            Assert.Equal("bob", Get<string>(host, "clientName"));
            Assert.Equal(new[] { "bob entered the lobby" }, Chat(host));
        }

        [Fact]
        public void ClientAddressIsCheckedAndNoLobbyAnswersAfterTheWait()
        {
            clients.AddScreen(new MultiplayerTypeMenuScreen(), PlayerIndex.One);
            game.Settle();
            // Entry 1 of the type menu leads to the address input that the typing below fills.
            typeof(MenuScreen).GetField("selectedEntry", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(TopOf(clients), 1);
            TopOf(clients).HandleInput(GameHarness.Press(Keys.Enter));
            game.Settle();
            // "1.2.3" has only three parts, which the lobby refuses.
            Type(TopOf(clients), "1.2.3");
            TopOf(clients).HandleInput(GameHarness.Press(Keys.Enter));
            Until(() => MessageOf(clients) == "Invalid input for IP address.");

            // These two Enter presses bring the address input back for a second try.
            TopOf(clients).HandleInput(GameHarness.Press(Keys.Enter));
            game.Settle();
            TopOf(clients).HandleInput(GameHarness.Press(Keys.Enter));
            game.Settle();
            Type(TopOf(clients), "127.0.0.1");
            TopOf(clients).HandleInput(GameHarness.Press(Keys.Enter));
            Until(() => TopOf(clients) is MultiplayerLobbyScreen);
            client = (MultiplayerLobbyScreen)TopOf(clients);

            // Nobody listens on the port; the lobby gives up after checkAlivePeriod seconds.
            game.Settle();
            Assert.Null(MessageOf(clients));
            // Moving the private timeOfTry 31 seconds into the past makes the lobby's wait look
            // over at once, instead of waiting in real time.
            typeof(MultiplayerLobbyScreen).GetField("timeOfTry", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client, DateTime.Now.AddSeconds(-31));
            Until(() => MessageOf(clients) == "There is no lobby on the given IP address or is full.");
        }

        [Fact]
        public void ChatGoesBothWays()
        {
            Open(true);
            Type(host, "hello bob");
            Type(client, "hi alice");
            Until(() => Chat(client).Contains("hello bob") && Chat(host).Contains("hi alice"));
            // Both lobbies must hold the same lines in the same order.
            Assert.Equal(Chat(host), Chat(client));
        }

        [Fact]
        public void HostChangesSizeAndDifficultyAndTheClientSeesThem()
        {
            Open(true);
            Click(host, Get<Rectangle>(host, "sizeRectangle"));
            Click(host, Get<Rectangle>(host, "diffRectangle"));
            // One click on each moves the settings from size 4 and Easy to size 5 and Medium.
            Until(() => Get<int>(client, "size") == 5 && Get<Global.Difficulty>(client, "diff") == Global.Difficulty.Medium);

            // The client's settings are not buttons.
            Click(client, Get<Rectangle>(client, "sizeRectangle"));
            Assert.Equal(5, Get<int>(client, "size"));
        }

        [Fact]
        public void ClientReadyStateShowsOnTheHost()
        {
            Open(true);
            Click(client, Get<Rectangle>(client, "startRectangle"));
            Until(() => Get<bool>(host, "clientReady"));
            Assert.Equal("bob changed state to Ready", Chat(host).Last());

            Click(client, Get<Rectangle>(client, "startRectangle"));
            Until(() => !Get<bool>(host, "clientReady"));
            Assert.Equal("bob changed state to Not ready", Chat(host).Last());
        }

        [Fact]
        public void HostStartsOnlyAReadyClientAndBothPlayTheSameBoard()
        {
            Open(true);
            // With the client not ready, the host's start leaves the client in its lobby.
            Click(host, Get<Rectangle>(host, "startRectangle"));
            game.Settle();
            Assert.IsType<MultiplayerLobbyScreen>(TopOf(clients));

            // Expert, which the board alone keeps as Hard.
            for (int i = 0; i < 3; i++)
                Click(host, Get<Rectangle>(host, "diffRectangle"));
            // Three clicks step from Easy through Medium and Hard to Expert.
            Until(() => client.Difficulty == Global.Difficulty.Expert);
            Start();
            Board hostBoard = Get<Board>(game.Top, "board");
            Board clientBoard = Get<Board>(TopOf(clients), "board");
            // Equal number and cage strings show that both games built the same board.
            Assert.Equal(hostBoard.NumbersToString(), clientBoard.NumbersToString());
            Assert.Equal(hostBoard.CagesToString(), clientBoard.CagesToString());
            Assert.Equal("Game has been started: Expert, size 4", Chat(client).Last());
            Assert.Equal(Global.Difficulty.Expert, Get<Global.Difficulty>(game.Top, "difficulty"));
            Assert.Equal(Global.Difficulty.Expert, Get<Global.Difficulty>(TopOf(clients), "difficulty"));
        }

        [Fact]
        public void FirstToFinishWinsTheOtherLosesAndBothReturnWithTheChat()
        {
            Open(true);
            Type(host, "good luck");
            Until(() => Chat(client).Contains("good luck"));
            Start();

            // Bob has all but the last number; he chooses it in the number menu.
            MultiplayerGame bobsGame = (MultiplayerGame)TopOf(clients);
            // Fills each piece with its solution from board.Numbers, indexed [row, column] as
            // [PositionY, PositionX], then clears cell [3, 3] so one number is still missing.
            GamePiece[,] pieces = Get<GamePiece[,]>(bobsGame, "gamePieces");
            Board board = Get<Board>(bobsGame, "board");
            foreach (GamePiece gp in pieces)
                gp.NumberUser = board.Numbers[gp.PositionY, gp.PositionX];
            pieces[3, 3].NumberUser = 0;
            Click(bobsGame, pieces[3, 3].Location);
            // numberRectangles is indexed by the number itself, so a missing 2 is chosen with
            // numberRectangles[2].
            Click(bobsGame, Get<Rectangle[]>(bobsGame, "numberRectangles")[board.Numbers[3, 3]]);

            Until(() => MessageOf(clients) == "Congratulations you finished first and won." &&
                        MessageOf(game.ScreenManager) == "Second player finished first. You lost.");
            TopOf(clients).HandleInput(GameHarness.Press(Keys.Enter));
            game.Send(GameHarness.Press(Keys.Enter));
            Until(() => game.Top == host && TopOf(clients) == client);
            // The chat is checked only once the client's expectingMessage flag has cleared.
            Until(() => !Get<bool>(client, "expectingMessage"));
            // The chat survives the game. The start line shows the defaults Easy and size 4.
            Assert.Equal(new[] { "bob entered the lobby", "good luck", "bob changed state to Ready", "Game has been started: Easy, size 4" }, Chat(client));
            // The host's chat may hold further lines after these four.
            Assert.Equal(Chat(client), Chat(host).Take(4));
        }

        [Fact]
        public void GivingUpLetsTheOtherWin()
        {
            Open(true);
            Start();
            MultiplayerGame alicesGame = (MultiplayerGame)game.Top;
            // The give-up button's position in buttons is also its index into buttonRectangles.
            int i = Array.IndexOf(Get<string[]>(alicesGame, "buttons"), "forGiveup");
            Click(alicesGame, Get<Rectangle[]>(alicesGame, "buttonRectangles")[i]);
            Assert.Equal("Are you sure you want to give up this game ?", game.Message);
            game.Send(GameHarness.Press(Keys.Enter));

            Until(() => MessageOf(clients) == "Second player gave up game. You won.");
            // The host returns to its own lobby object.
            Assert.Same(host, game.Top);
            TopOf(clients).HandleInput(GameHarness.Press(Keys.Enter));
            Until(() => TopOf(clients) == client);
        }

        [Fact]
        public void HostQuitsFromThePauseMenuAndTheClientIsTold()
        {
            Open(true);
            // Escape opens the pause menu. Entry 2 is chosen, and the extra Enter answers the
            // screen that entry opens.
            game.Send(GameHarness.Press(Keys.Escape));
            Assert.IsType<PauseLobbyMenuScreen>(game.Top);
            game.Choose(2);
            game.Send(GameHarness.Press(Keys.Enter));
            Assert.IsType<MainMenuScreen>(game.Top);

            Until(() => MessageOf(clients) == "Host leaved the lobby.");
            TopOf(clients).HandleInput(GameHarness.Press(Keys.Enter));
            game.Settle();
            Assert.IsType<MainMenuScreen>(TopOf(clients));
        }

        [Fact]
        public void ClientLeavingIsShownOnTheHost()
        {
            Open(true);
            // The client quits directly, and the host shows the leave as an emptied clientName and
            // a chat line.
            client.Quit();
            Until(() => Get<string>(host, "clientName") == string.Empty);
            Assert.Equal("bob leaved the lobby", Chat(host).Last());
        }

        [Fact]
        public void ChatLinesInTheCurrentLanguage()
        {
            DateTime now = DateTime.Now;
            // Arguments fill the text of each message type. GameStart takes a difficulty name and
            // a size.
            Assert.Equal("hi", new ChatMessage(MessageType.Client, new[] { "hi" }, now).GetMessageInLanguage());
            Assert.Equal("bob entered the lobby", new ChatMessage(MessageType.ClientConnect, new[] { "bob" }, now).GetMessageInLanguage());
            Assert.Equal("bob leaved the lobby", new ChatMessage(MessageType.ClientDisconnect, new[] { "bob" }, now).GetMessageInLanguage());
            Assert.Equal("bob changed state to Ready", new ChatMessage(MessageType.ChangeState, new[] { "bob", "Ready" }, now).GetMessageInLanguage());
            Assert.Equal("Game has been started: Hard, size 7", new ChatMessage(MessageType.GameStart, new[] { "Hard", "7" }, now).GetMessageInLanguage());

            Localization.CurrentLanguage = Localization.Language.Czech;
            // "NotReady" is rendered in the current language rather than copied as it stands.
            Assert.Equal("bob zmenil stav na Nepripraven", new ChatMessage(MessageType.ChangeState, new[] { "bob", "NotReady" }, now).GetMessageInLanguage());
            Assert.Equal("Hra byla odstartovana: Expert, velikost 10", new ChatMessage(MessageType.GameStart, new[] { "Expert", "10" }, now).GetMessageInLanguage());
            // Puts English back for the tests that follow. A failed assert skips this, but the
            // next constructor's Restart resets it anyway.
            Localization.CurrentLanguage = Localization.Language.English;
        }
    }
}
