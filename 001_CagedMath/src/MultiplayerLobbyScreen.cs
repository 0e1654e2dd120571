using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Lidgren.Network;
using Generator;
using System.Net;

namespace CagedMath
{
    public class MultiplayerLobbyScreen : GameScreen
    {
        string hostIP = string.Empty;
        string clientName = string.Empty;
        string actualChatMessage = string.Empty;

        bool inLobby = false;

        int checkAlivePeriod = 30; //seconds

        ContentManager content;
        SpriteFont gameFont;
        SpriteFont chatFont;

        Texture2D backgroundTexture;
        Texture2D buttonTexture;
        Texture2D whiteTexture;
        Texture2D cornerTextureLU;
        Texture2D cornerTextureLD;
        Texture2D cornerTextureRU;
        Texture2D cornerTextureRD;

        Rectangle infoRectangle;
        Rectangle settingsRectangle;
        Rectangle chatRectangle;
        Rectangle sizeRectangle;
        Rectangle diffRectangle;
        Rectangle startRectangle;
        Rectangle scrollbarRectangle;

        static NetServer Server;
        static NetClient Client;
        static NetPeerConfiguration Config;
        static NetConnection ClientConnection = null;
        static NetIncomingMessage inc;

        Global.Difficulty diff;

        /// <summary>
        /// The difficulty the host chose; the client learns it with the settings (GameSettings).
        /// </summary>
        public Global.Difficulty Difficulty
        {
            get { return diff; }
        }

        bool clientReady;
        bool host;
        bool[] overButton;
        string hostName;
        List<ChatMessage> chat;
        int size;
        int indexOfChat;
        int textHeight;
        int userLineChange;
        int spacing;
        int maxLines;
        int scrollbarHeight;
        int scrollbarY;
        float linesVisible;
        float scrollbarShowPart;
        DateTime timeOfTry;

        Board commonBoard;
        
        bool inGame;
        DateTime timeToGame;

        bool expectingMessage;
        DateTime expectingTime;

        public MultiplayerLobbyScreen(string IP)
        {
            if (IP==string.Empty)
                host = true;
            else
                host = false;

            overButton = new bool[3];
            size = 4;
            indexOfChat = 0;
            userLineChange = 0;
            diff = Global.Difficulty.Easy;
            chat = new List<ChatMessage>();

            if (host)
            {
                hostName = Global.ActiveProfile.Name;

                using (WebClient wc = new WebClient())
                {
                    wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(
                        webClient_StringDownload);

                    wc.DownloadStringAsync(
                        new System.Uri(
                        Environment.GetEnvironmentVariable("CAGEDMATH_IP_URL") ?? "http://myip.ozymo.com/"));
                }

                Config = new NetPeerConfiguration("CagedMath");
                Config.ConnectionTimeout = checkAlivePeriod;
                Config.PingFrequency = 1.0f;
                Config.KeepAliveDelay = 3.0f;
                Config.Port = 14252;
                Config.MaximumConnections = 1;
                Config.EnableMessageType(NetIncomingMessageType.ConnectionApproval);
                Server = new NetServer(Config);
                Server.Start();
            }
            else
            {
                clientName = Global.ActiveProfile.Name;
                hostName = string.Empty;

                NetPeerConfiguration config = new NetPeerConfiguration("CagedMath");
                Client = new NetClient(config);
                Client.Start();

                NetOutgoingMessage outmsg = Client.CreateMessage();
                outmsg.Write((byte)PacketTypes.Connect);
                outmsg.Write(clientName);

                timeOfTry = DateTime.Now;

                Client.Connect(IP, 14252, outmsg);
            }
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            gameFont = content.Load<SpriteFont>(@"Fonts\gamefont");
            chatFont = content.Load<SpriteFont>(@"Fonts\chatfont");
            backgroundTexture = content.Load<Texture2D>(@"Textures\Menu\background");
            buttonTexture = content.Load<Texture2D>(@"Textures\Menu\button");
            whiteTexture = content.Load<Texture2D>(@"Textures\Others\white");
            cornerTextureLU = content.Load<Texture2D>(@"Textures\Multiplayer\chatCornerLU");
            cornerTextureLD = content.Load<Texture2D>(@"Textures\Multiplayer\chatCornerLD");
            cornerTextureRU = content.Load<Texture2D>(@"Textures\Multiplayer\chatCornerRU");
            cornerTextureRD = content.Load<Texture2D>(@"Textures\Multiplayer\chatCornerRD");
            this.ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        void LobbyCloseAccepted(object sender, PlayerIndexEventArgs e)
        {
            Quit();
            ExitScreen();
            ScreenManager.AddScreen(new BackgroundScreen(), e.PlayerIndex);
            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
        }

        private string JoinStrings(string[] strings)
        {
            string joinedString = "";

            foreach (string s in strings)
                joinedString += s + '#';

            return joinedString;
        }

        private string[] ParseString(string joinedString)
        {
            string[] parts = joinedString.Split('#');
            string[] strings = new string[parts.Length - 1];

            for (int i = 0; i < strings.Length; i++)
                strings[i] = parts[i];

            return strings;
        }

        public override void HandleInput(InputState input)
        {
            int playerIndex = (int)ControllingPlayer.Value;
            KeyboardState currKB = input.CurrentKeyboardStates[playerIndex];
            KeyboardState lastKB = input.LastKeyboardStates[playerIndex];
            MouseState currMS = input.CurrentMouseState;
            MouseState lastMS = input.LastMouseState;

            if (input.IsPauseGame(ControllingPlayer))
            {
#if WINDOWS_PHONE
            this.ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
#else
                this.ScreenManager.AddScreen(new PauseLobbyMenuScreen(), ControllingPlayer);
#endif
            }
            
            bool upperCase = false;

            if (currKB.IsKeyDown(Keys.LeftShift) || currKB.IsKeyDown(Keys.RightShift))
            {
                upperCase = true;
            }

            if (lastKB.IsKeyDown(Keys.Back) && currKB.IsKeyUp(Keys.Back))
            {
                if (actualChatMessage.Length > 0)
                {
                    actualChatMessage = actualChatMessage.Substring(0, actualChatMessage.Length - 1);
                }
            }

            if (input.IsMouseScrollDown())
                userLineChange++;

            if (input.IsMouseScrollUp())
                userLineChange--;

            if (lastKB.IsKeyDown(Keys.PageDown) && currKB.IsKeyUp(Keys.PageDown))
                userLineChange += 10;

            if (lastKB.IsKeyDown(Keys.PageUp) && currKB.IsKeyUp(Keys.PageUp))
                userLineChange -= 10;

            bool charAdded = false;

            if (actualChatMessage.Length < 45)
            {
                charAdded = true;

                if (lastKB.IsKeyDown(Keys.A) && currKB.IsKeyUp(Keys.A))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "A";
                    }
                    else
                    {
                        actualChatMessage += "a";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.B) && currKB.IsKeyUp(Keys.B))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "B";
                    }
                    else
                    {
                        actualChatMessage += "b";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.C) && currKB.IsKeyUp(Keys.C))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "C";
                    }
                    else
                    {
                        actualChatMessage += "c";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.D) && currKB.IsKeyUp(Keys.D))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "D";
                    }
                    else
                    {
                        actualChatMessage += "d";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.E) && currKB.IsKeyUp(Keys.E))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "E";
                    }
                    else
                    {
                        actualChatMessage += "e";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.F) && currKB.IsKeyUp(Keys.F))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "F";
                    }
                    else
                    {
                        actualChatMessage += "f";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.G) && currKB.IsKeyUp(Keys.G))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "G";
                    }
                    else
                    {
                        actualChatMessage += "g";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.H) && currKB.IsKeyUp(Keys.H))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "H";
                    }
                    else
                    {
                        actualChatMessage += "h";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.I) && currKB.IsKeyUp(Keys.I))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "I";
                    }
                    else
                    {
                        actualChatMessage += "i";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.J) && currKB.IsKeyUp(Keys.J))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "J";
                    }
                    else
                    {
                        actualChatMessage += "j";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.K) && currKB.IsKeyUp(Keys.K))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "K";
                    }
                    else
                    {
                        actualChatMessage += "k";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.L) && currKB.IsKeyUp(Keys.L))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "L";
                    }
                    else
                    {
                        actualChatMessage += "l";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.M) && currKB.IsKeyUp(Keys.M))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "M";
                    }
                    else
                    {
                        actualChatMessage += "m";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.N) && currKB.IsKeyUp(Keys.N))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "N";
                    }
                    else
                    {
                        actualChatMessage += "n";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.O) && currKB.IsKeyUp(Keys.O))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "O";
                    }
                    else
                    {
                        actualChatMessage += "o";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.P) && currKB.IsKeyUp(Keys.P))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "P";
                    }
                    else
                    {
                        actualChatMessage += "p";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.Q) && currKB.IsKeyUp(Keys.Q))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "Q";
                    }
                    else
                    {
                        actualChatMessage += "q";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.R) && currKB.IsKeyUp(Keys.R))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "R";
                    }
                    else
                    {
                        actualChatMessage += "r";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.S) && currKB.IsKeyUp(Keys.S))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "S";
                    }
                    else
                    {
                        actualChatMessage += "s";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.T) && currKB.IsKeyUp(Keys.T))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "T";
                    }
                    else
                    {
                        actualChatMessage += "t";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.U) && currKB.IsKeyUp(Keys.U))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "U";
                    }
                    else
                    {
                        actualChatMessage += "u";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.V) && currKB.IsKeyUp(Keys.V))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "V";
                    }
                    else
                    {
                        actualChatMessage += "v";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.W) && currKB.IsKeyUp(Keys.W))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "W";
                    }
                    else
                    {
                        actualChatMessage += "w";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.X) && currKB.IsKeyUp(Keys.X))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "X";
                    }
                    else
                    {
                        actualChatMessage += "x";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.Y) && currKB.IsKeyUp(Keys.Y))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "Y";
                    }
                    else
                    {
                        actualChatMessage += "y";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.Z) && currKB.IsKeyUp(Keys.Z))
                {
                    if (upperCase)
                    {
                        actualChatMessage += "Z";
                    }
                    else
                    {
                        actualChatMessage += "z";
                    }
                }
                else if (lastKB.IsKeyDown(Keys.Space) && currKB.IsKeyUp(Keys.Space))
                {
                    actualChatMessage += " ";
                }
                else if (lastKB.IsKeyDown(Keys.OemPeriod) && currKB.IsKeyUp(Keys.OemPeriod))
                {
                    actualChatMessage += ".";
                }
                else if (lastKB.IsKeyDown(Keys.OemSemicolon) && currKB.IsKeyUp(Keys.OemSemicolon))
                {
                    actualChatMessage += ":";
                }
                else if (lastKB.IsKeyDown(Keys.OemComma) && currKB.IsKeyUp(Keys.OemComma))
                {
                    actualChatMessage += ",";
                }
                else if (lastKB.IsKeyDown(Keys.OemQuestion) && currKB.IsKeyUp(Keys.OemQuestion))
                {
                    actualChatMessage += "?";
                }
                else if (lastKB.IsKeyDown(Keys.OemOpenBrackets) && currKB.IsKeyUp(Keys.OemOpenBrackets))
                {
                    actualChatMessage += "(";
                }
                else if (lastKB.IsKeyDown(Keys.OemCloseBrackets) && currKB.IsKeyUp(Keys.OemCloseBrackets))
                {
                    actualChatMessage += ")";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad0) && currKB.IsKeyUp(Keys.NumPad0)) && lastKB.IsKeyDown(Keys.D0) && currKB.IsKeyUp(Keys.D0))
                {
                    actualChatMessage += "0";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad1) && currKB.IsKeyUp(Keys.NumPad1)) && lastKB.IsKeyDown(Keys.D1) && currKB.IsKeyUp(Keys.D1))
                {
                    actualChatMessage += "1";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad2) && currKB.IsKeyUp(Keys.NumPad2)) && lastKB.IsKeyDown(Keys.D2) && currKB.IsKeyUp(Keys.D2))
                {
                    actualChatMessage += "2";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad3) && currKB.IsKeyUp(Keys.NumPad3)) && lastKB.IsKeyDown(Keys.D3) && currKB.IsKeyUp(Keys.D3))
                {
                    actualChatMessage += "3";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad4) && currKB.IsKeyUp(Keys.NumPad4)) && lastKB.IsKeyDown(Keys.D4) && currKB.IsKeyUp(Keys.D4))
                {
                    actualChatMessage += "4";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad5) && currKB.IsKeyUp(Keys.NumPad5)) && lastKB.IsKeyDown(Keys.D5) && currKB.IsKeyUp(Keys.D5))
                {
                    actualChatMessage += "5";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad6) && currKB.IsKeyUp(Keys.NumPad6)) && lastKB.IsKeyDown(Keys.D6) && currKB.IsKeyUp(Keys.D6))
                {
                    actualChatMessage += "6";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad7) && currKB.IsKeyUp(Keys.NumPad7)) && lastKB.IsKeyDown(Keys.D7) && currKB.IsKeyUp(Keys.D7))
                {
                    actualChatMessage += "7";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad8) && currKB.IsKeyUp(Keys.NumPad8)) && lastKB.IsKeyDown(Keys.D8) && currKB.IsKeyUp(Keys.D8))
                {
                    actualChatMessage += "8";
                }
                else if (!(lastKB.IsKeyDown(Keys.NumPad9) && currKB.IsKeyUp(Keys.NumPad9)) && lastKB.IsKeyDown(Keys.D9) && currKB.IsKeyUp(Keys.D9))
                {
                    actualChatMessage += "9";
                }
                else
                {
                    charAdded = false;
                }
            }

            if (charAdded)
                return;

            if (lastKB.IsKeyDown(Keys.Enter) && currKB.IsKeyUp(Keys.Enter))
            {
                if (actualChatMessage != string.Empty)
                {
                    MessageType msgtype;

                    if (!host)
                        msgtype = MessageType.Client;
                    else
                        msgtype = MessageType.Host;

                    ChatMessage chatmsg = new ChatMessage(msgtype, new string[] { actualChatMessage}, DateTime.Now);

                    chat.Add(chatmsg);

                    if (host)
                    {
                        if (ClientConnection != null)
                        {
                            NetOutgoingMessage outmsg = Server.CreateMessage();
                            outmsg.Write((byte)PacketTypes.Message);
                            outmsg.Write(JoinStrings(chatmsg.Parameters));
                            outmsg.Write(chatmsg.Time.Ticks);
                            outmsg.Write((byte)chatmsg.Type);
                            Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);
                        }
                    }
                    else
                    {
                        NetOutgoingMessage outmsg = Client.CreateMessage();
                        outmsg.Write((byte)PacketTypes.Message);
                        outmsg.Write(JoinStrings(chatmsg.Parameters));
                        outmsg.Write(chatmsg.Time.Ticks);
                        outmsg.Write((byte)chatmsg.Type);
                        Client.SendMessage(outmsg, NetDeliveryMethod.ReliableOrdered);

                        expectingMessage = true;
                        expectingTime = DateTime.Now;
                    }

                    actualChatMessage = string.Empty;
                }
            }

            overButton[0] = input.IsMouseIn(sizeRectangle);
            overButton[1] = input.IsMouseIn(diffRectangle);
            overButton[2] = input.IsMouseIn(startRectangle);

            if (host)
            {
                bool changeSettings = false;
                if (overButton[0] && input.IsMouseClickIn(sizeRectangle))
                {
                    if (++size > 10)
                        size = 4;

                    changeSettings = true;
                }

                if (overButton[1] && input.IsMouseClickIn(diffRectangle))
                {
                    if (++diff > Global.Difficulty.Expert)
                        diff = Global.Difficulty.Easy;

                    changeSettings = true;
                }

                if (clientReady && overButton[2] && input.IsMouseClickIn(startRectangle))
                {
                    ChatMessage chatmsg = new ChatMessage(MessageType.GameStart, new string[] { diff.ToString(), size.ToString() }, DateTime.Now);

                    NetOutgoingMessage outmsg = Server.CreateMessage();
                    outmsg.Write((byte)PacketTypes.Message);
                    outmsg.Write(JoinStrings(chatmsg.Parameters));
                    outmsg.Write(chatmsg.Time.Ticks);
                    outmsg.Write((byte)chatmsg.Type);
                    Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);

                    chat.Add(chatmsg);

                    commonBoard = new Board(size, (int)diff, diff == Global.Difficulty.Expert);
                    outmsg = Server.CreateMessage();
                    outmsg.Write((byte)PacketTypes.Board);
                    outmsg.Write(commonBoard.Size);
                    outmsg.Write(commonBoard.Difficulty);

                    for (int i = 0; i < commonBoard.Size; i++)
                        for (int j = 0; j < commonBoard.Size; j++)
                            outmsg.Write(commonBoard.Numbers[i, j]);

                    outmsg.Write(commonBoard.Cages.Count);

                    foreach (Cage cage in commonBoard.Cages)
                    {
                        string joinCells = cage.Operator + ";" + cage.Result + "#";

                        foreach (Cell c in cage.Cells)
                        {
                            joinCells += c.Coor.ToString() + "-" + c.Value.ToString() + ";";
                        }

                        outmsg.Write(joinCells);
                    }

                    Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);
                }

                if (changeSettings)
                {
                    if (ClientConnection != null)
                    {
                        NetOutgoingMessage outmsg = Server.CreateMessage();
                        outmsg.Write((byte)PacketTypes.GameSettings);
                        outmsg.Write(size);
                        outmsg.Write((int)diff);
                        Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);
                    }
                }
            }

            if (!host && overButton[2] && input.IsMouseClickIn(startRectangle))
            {
                clientReady = !clientReady;

                ChatMessage chatmsg = new ChatMessage(MessageType.ChangeState,
                    new string[] { clientName,
                        clientReady ? "Ready" : "NotReady"}, DateTime.Now);

                NetOutgoingMessage outmsg = Client.CreateMessage();
                outmsg.Write((byte)PacketTypes.StateChange);
                outmsg.Write(JoinStrings(chatmsg.Parameters));
                outmsg.Write(chatmsg.Time.Ticks);
                outmsg.Write((byte)chatmsg.Type);
                outmsg.Write(clientReady);
                Client.SendMessage(outmsg, NetDeliveryMethod.ReliableOrdered);

                chat.Add(chatmsg);

                expectingMessage = true;
                expectingTime = DateTime.Now;
            }

        }

        public void Quit()
        {
            if (host)
                ShutdownServer();
            else
                DisconnectClient();
        }

        void webClient_StringDownload(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                hostIP = e.Result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.InnerException);
                return;
            }

            if (ClientConnection != null)
            {
                NetOutgoingMessage outmsg = Server.CreateMessage();
                outmsg.Write((byte)PacketTypes.HostInfo);
                outmsg.Write(Global.ActiveProfile.Name);
                outmsg.Write(hostIP);
                Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);
            }
        }

        private void ShutdownServer()
        {
            if (Server != null)
            {
                if (Server.Status == NetPeerStatus.Running)
                {
                    if (ClientConnection != null)
                    {
                        NetOutgoingMessage outmsg = Server.CreateMessage();
                        outmsg.Write((byte)PacketTypes.HostQuit);
                        Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);
                    }

                    Server.Shutdown("Host quit.");
                    ClientConnection = null;
                }
            }
        }

        private void DisconnectClient()
        {
            if (Client != null)
            {
                if (Client.Status == NetPeerStatus.Running)
                    Client.Disconnect("Client quit");
            }
        }

        public override void Update(GameTime gameTime,
                                bool otherScreenHasFocus,
                                bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);

            if (inGame)
            {
                GameScreen[] list = ScreenManager.GetScreens();
                if(list[list.Length-1].GetType() == typeof(MultiplayerLobbyScreen))
                {
                    if(host)
                    {
                        inGame = false;

                        NetOutgoingMessage returnMessage = Server.CreateMessage();
                        returnMessage.Write((byte)PacketTypes.UpdateMe);
                        returnMessage.Write(timeToGame.Ticks);
                        Server.SendMessage(returnMessage, ClientConnection, NetDeliveryMethod.ReliableOrdered);
                    }
                    else
                    {
                        inGame = false;

                        NetOutgoingMessage returnMessage = Client.CreateMessage();
                        returnMessage.Write((byte)PacketTypes.UpdateMe);
                        returnMessage.Write(timeToGame.Ticks);
                        Client.SendMessage(returnMessage, NetDeliveryMethod.ReliableOrdered);

                        expectingMessage = true;
                        expectingTime = DateTime.Now;
                    }
                }
            }

            if (host)
            {
                inc = Server.ReadMessage();

                if (inc != null)
                {
                    switch (inc.MessageType)
                    {
                        case NetIncomingMessageType.ConnectionApproval:
                            if (inc.ReadByte() == (byte)PacketTypes.Connect)
                            {
                                if (clientName == string.Empty)
                                {
                                    inc.SenderConnection.Approve();

                                    clientName = inc.ReadString();

                                    ClientConnection = inc.SenderConnection;

                                    NetOutgoingMessage approveMessage = Server.CreateMessage();
                                    approveMessage.Write((byte)PacketTypes.HostInfo);
                                    approveMessage.Write(Global.ActiveProfile.Name);
                                    approveMessage.Write(hostIP);
                                    Server.SendMessage(approveMessage, inc.SenderConnection, NetDeliveryMethod.ReliableOrdered);

                                    ChatMessage chatmsg = new ChatMessage(MessageType.ClientConnect, new string[] { clientName }, DateTime.Now);
                                    NetOutgoingMessage outmsg = Server.CreateMessage();

                                    outmsg.Write((byte)PacketTypes.Message);
                                    outmsg.Write(JoinStrings(chatmsg.Parameters));
                                    outmsg.Write(chatmsg.Time.Ticks);
                                    outmsg.Write((byte)chatmsg.Type);

                                    Server.SendMessage(outmsg, inc.SenderConnection, NetDeliveryMethod.ReliableOrdered);

                                    outmsg = Server.CreateMessage();
                                    outmsg.Write((byte)PacketTypes.GameSettings);
                                    outmsg.Write(size);
                                    outmsg.Write((int)diff);
                                    Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);
                                    
                                    chat.Add(chatmsg);
                                }
                                else
                                {
                                    NetOutgoingMessage approveMessage = Server.CreateMessage();
                                    approveMessage.Write((byte)PacketTypes.Error);
                                    Server.SendMessage(approveMessage, inc.SenderConnection, NetDeliveryMethod.ReliableOrdered);
                                }
                            }

                            break;

                        case NetIncomingMessageType.Data:

                            byte messageType = inc.ReadByte();
                            MultiplayerGame.Receive(ScreenManager, messageType);

                            if (messageType == (byte)PacketTypes.Message)
                            {
                                ChatMessage msg = new ChatMessage();

                                msg.Parameters = ParseString(inc.ReadString());
                                msg.Time = new DateTime(inc.ReadInt64());
                                msg.Type = (MessageType)inc.ReadByte();

                                chat.Add(msg);
                            }

                            if (messageType == (byte)PacketTypes.BoardReceived)
                            {
                                clientReady = false;

                                inGame = true;
                                timeToGame = DateTime.Now;

                                ScreenManager.AddScreen(new MultiplayerGame(commonBoard, Server, Client, ClientConnection, host), PlayerIndex.One);
                            }

                            if (messageType == (byte)PacketTypes.StateChange)
                            {
                                ChatMessage msg = new ChatMessage();

                                msg.Parameters = ParseString(inc.ReadString());
                                msg.Time = new DateTime(inc.ReadInt64());
                                msg.Type = (MessageType)inc.ReadByte();

                                chat.Add(msg);

                                clientReady = inc.ReadBoolean();
                            }

                            if (messageType == (byte)PacketTypes.UpdateMe)
                            {
                                DateTime clientdate = new DateTime(inc.ReadInt64());

                                foreach (ChatMessage msg in chat)
                                {
                                    if (msg.Type == MessageType.Host && msg.Time > clientdate)
                                    {
                                        if (ClientConnection != null)
                                        {
                                            NetOutgoingMessage outmsg = Server.CreateMessage();
                                            outmsg.Write((byte)PacketTypes.Message);
                                            outmsg.Write(JoinStrings(msg.Parameters));
                                            outmsg.Write(msg.Time.Ticks);
                                            outmsg.Write((byte)msg.Type);
                                            Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);
                                        }
                                    }
                                }

                                if (ClientConnection != null)
                                {
                                    NetOutgoingMessage outmsg = Server.CreateMessage();
                                    outmsg.Write((byte)PacketTypes.GameSettings);
                                    outmsg.Write(size);
                                    outmsg.Write((int)diff);
                                    Server.SendMessage(outmsg, ClientConnection, NetDeliveryMethod.ReliableOrdered);
                                }
                            }

                            NetOutgoingMessage msgack = Server.CreateMessage();
                            msgack.Write((byte)PacketTypes.HostConfirm);
                            Server.SendMessage(msgack, ClientConnection, NetDeliveryMethod.ReliableOrdered);

                            break;

                        case NetIncomingMessageType.StatusChanged:
                            if (inc.SenderConnection.Status == NetConnectionStatus.Disconnected || inc.SenderConnection.Status == NetConnectionStatus.Disconnecting)
                            {
                                chat.Add(new ChatMessage(MessageType.ClientDisconnect, new string[] { clientName }, DateTime.Now));
                                clientName = string.Empty;
                                clientReady = false;
                                ClientConnection = null;
                            }

                            break;
                    }
                }
            }
            else
            {
                inc = Client.ReadMessage();
                if (inc != null)
                {
                    switch (inc.MessageType)
                    {
                        case NetIncomingMessageType.Data:

                            byte messageType = inc.ReadByte();
                            MultiplayerGame.Receive(ScreenManager, messageType);

                            inLobby = true;

                            if (messageType == (byte)PacketTypes.Error)
                            {
                                MessageBoxScreen messageBox = new MessageBoxScreen(Localization.GetString("LobbyFull"), Localization.GetString("forReturnToMenu"), null, true);
                                messageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(LobbyCloseAccepted);
                                ScreenManager.AddScreen(messageBox, null);
                            }

                            if (messageType == (byte)PacketTypes.Message)
                            {
                                ChatMessage msg = new ChatMessage();

                                msg.Parameters = ParseString(inc.ReadString());
                                msg.Time = new DateTime(inc.ReadInt64());
                                msg.Type = (MessageType)inc.ReadByte();

                                chat.Add(msg);
                            }

                            if (messageType == (byte)PacketTypes.HostInfo)
                            {
                                hostName = inc.ReadString();
                                hostIP = inc.ReadString();
                            }

                            if (messageType == (byte)PacketTypes.Board)
                            {
                                int size = inc.ReadInt32();
                                int difficulty = inc.ReadInt32();

                                long remainingBytes = ((long)inc.LengthBits - inc.Position) / 8;
                                if (size < 0 || (long)size * size * 4 > remainingBytes)
                                    break;

                                int[] numbers = new int[size * size];
                                for (int i = 0; i < size * size; i++)
                                    numbers[i] = inc.ReadInt32();

                                int totalCages = inc.ReadInt32();

                                remainingBytes = ((long)inc.LengthBits - inc.Position) / 8;
                                if (totalCages < 0 || totalCages > remainingBytes)
                                    break;

                                string[] strCages = new string[totalCages];
                                for (int i = 0; i < totalCages; i++)
                                    strCages[i] = inc.ReadString();

                                commonBoard = new Board(size, difficulty, numbers, strCages);

                                clientReady = false;

                                inGame = true;
                                timeToGame = DateTime.Now;

                                NetOutgoingMessage outmsg = Client.CreateMessage();
                                outmsg.Write((byte)PacketTypes.BoardReceived);
                                Client.SendMessage(outmsg, NetDeliveryMethod.ReliableOrdered);

                                ScreenManager.AddScreen(new MultiplayerGame(commonBoard, Server, Client, ClientConnection, host), PlayerIndex.One);
                                
                            }

                            if (messageType == (byte)PacketTypes.GameSettings)
                            {
                                size = inc.ReadInt32();
                                diff = (Global.Difficulty)inc.ReadInt32();
                            }

                            if (messageType == (byte)PacketTypes.HostQuit)
                            {
                                MessageBoxScreen messageBox = new MessageBoxScreen(Localization.GetString("LobbyClosed"), Localization.GetString("forReturnToMenu"), null, true);
                                messageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(LobbyCloseAccepted);
                                ScreenManager.AddScreen(messageBox, null);
                            }

                            if (messageType == (byte)PacketTypes.UpdateMe)
                            {
                                DateTime clientdate = new DateTime(inc.ReadInt64());

                                foreach (ChatMessage msg in chat)
                                {
                                    if (msg.Type == MessageType.Client && msg.Time > clientdate)
                                    {
                                        NetOutgoingMessage outmsg = Client.CreateMessage();
                                        outmsg.Write((byte)PacketTypes.Message);
                                        outmsg.Write(JoinStrings(msg.Parameters));
                                        outmsg.Write(msg.Time.Ticks);
                                        outmsg.Write((byte)msg.Type);
                                        Client.SendMessage(outmsg, NetDeliveryMethod.ReliableOrdered, 0);
                                    }
                                }

                                ChatMessage chatmsg = new ChatMessage(MessageType.ChangeState,
                                    new string[] { clientName,
                                        clientReady ? "Ready" : "NotReady"}, DateTime.Now);
                                NetOutgoingMessage outmsg2 = Client.CreateMessage();
                                outmsg2.Write((byte)PacketTypes.StateChange);
                                outmsg2.Write(JoinStrings(chatmsg.Parameters));
                                outmsg2.Write(chatmsg.Time.Ticks);
                                outmsg2.Write((byte)chatmsg.Type);
                                outmsg2.Write(clientReady);
                                Client.SendMessage(outmsg2, NetDeliveryMethod.ReliableOrdered);
                            }

                            if (messageType == (byte)PacketTypes.HostConfirm)
                            {
                                expectingMessage = false;
                            }

                            break;
                    }
                }
                else
                {
                    if(!inLobby)
                    {
                        if(DateTime.Now > (timeOfTry + TimeSpan.FromSeconds(checkAlivePeriod)))
                        {
                            MessageBoxScreen messageBox = new MessageBoxScreen(Localization.GetString("LobbyEmptyFull"), Localization.GetString("forReturnToMenu"), null, true);
                            messageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(LobbyCloseAccepted);
                            ScreenManager.AddScreen(messageBox, null);

                            inLobby = true;
                        }
                    }
                }

                if(expectingMessage)
                {
                    if (DateTime.Now - expectingTime > TimeSpan.FromSeconds(checkAlivePeriod))
                    {
                        expectingMessage = false;

                        MessageBoxScreen messageBox = new MessageBoxScreen(Localization.GetString("LobbyClosed"), Localization.GetString("forReturnToMenu"), null, true);
                        messageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(LobbyCloseAccepted);
                        ScreenManager.AddScreen(messageBox, null);
                    }
                }
            }

            infoRectangle = new Rectangle(0, 0, Global.Width / 2, 500);
            settingsRectangle = new Rectangle(Global.Width / 2, 0, Global.Width / 2, 500);

            int minx = 20;
            int miny = 20;

            chatRectangle = new Rectangle(minx, 500 + miny, Global.Width - 2 * minx, Global.Height - 500 - 2 * miny);

            textHeight = (int)chatFont.MeasureString("X").Y;
            spacing = 0;

            maxLines = (chatRectangle.Height / (textHeight + spacing)) - 1;
            indexOfChat = Math.Max(0, chat.Count - maxLines);

            if (indexOfChat > 0)
            {
                indexOfChat += userLineChange;

                if (indexOfChat > chat.Count - maxLines)
                    indexOfChat = chat.Count - maxLines;
                if (indexOfChat < 0)
                    indexOfChat = 0;
            }

            linesVisible = Math.Min((float)maxLines / chat.Count, 1);
            scrollbarHeight = (int)((chatRectangle.Height - (2 * minx)) * linesVisible);
            scrollbarShowPart = (float)indexOfChat / chat.Count;
            if (chat.Count < maxLines) scrollbarShowPart = 0;
            scrollbarY = chatRectangle.Y + miny + (int)(scrollbarShowPart * (chatRectangle.Height - (2 * miny)));
            scrollbarRectangle = new Rectangle(chatRectangle.X + chatRectangle.Width - minx, scrollbarY, 10, scrollbarHeight);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, new Rectangle((Global.Width / 2) - (backgroundTexture.Width / 2),
                                                               (Global.Height / 2) - (backgroundTexture.Height / 2),
                                                               backgroundTexture.Width,
                                                               backgroundTexture.Height), Color.White);

            GameScreen[] list = ScreenManager.GetScreens();
            if (list[list.Length - 1].GetType() == typeof(MultiplayerLobbyScreen))
                
            {
                DrawSettings(spriteBatch);
                DrawInfo(spriteBatch);
                DrawChat(spriteBatch);
            }

            spriteBatch.End();
        }

        void DrawSettings(SpriteBatch spriteBatch)
        {
            string settings = Localization.GetString("Settings");
            string size = Localization.GetString("Size");
            string diff = Localization.GetString("Difficulty");
            string actualsize = this.size.ToString();
            string actualdiff = Localization.GetString(Global.StringDifficulty(this.diff));

            sizeRectangle = new Rectangle((settingsRectangle.X + (settingsRectangle.Width / 2)) - (buttonTexture.Width / 2), 175, buttonTexture.Width, buttonTexture.Height);
            diffRectangle = new Rectangle((settingsRectangle.X + (settingsRectangle.Width / 2)) - (buttonTexture.Width / 2), 380, buttonTexture.Width, buttonTexture.Height);

            spriteBatch.DrawString(gameFont, settings, new Vector2((settingsRectangle.X + (settingsRectangle.Width / 2)) - (gameFont.MeasureString(settings).X / 2), 20), Color.Black);

            spriteBatch.Draw(buttonTexture, new Rectangle((settingsRectangle.X + (settingsRectangle.Width / 2)) - (buttonTexture.Width / 2), 85, buttonTexture.Width, buttonTexture.Height), Color.DarkGray);
            spriteBatch.Draw(buttonTexture, sizeRectangle, host ? (overButton[0] ? Color.Red : Color.White) : Color.DarkGray);
            spriteBatch.Draw(buttonTexture, new Rectangle((settingsRectangle.X + (settingsRectangle.Width / 2)) - (buttonTexture.Width / 2), 290, buttonTexture.Width, buttonTexture.Height), Color.DarkGray);
            spriteBatch.Draw(buttonTexture, diffRectangle, host ? (overButton[1] ? Color.Red : Color.White) : Color.DarkGray);

            spriteBatch.DrawString(gameFont, size, new Vector2((settingsRectangle.X + (settingsRectangle.Width / 2))
                                                                            - (gameFont.MeasureString(size).X / 2), 108), Color.White);
            spriteBatch.DrawString(gameFont, actualsize, new Vector2((settingsRectangle.X + (settingsRectangle.Width / 2))
                                                                            - (gameFont.MeasureString(actualsize).X / 2), 198), host ? (overButton[0] ? Color.White : Color.Black) : Color.White);
            spriteBatch.DrawString(gameFont, diff, new Vector2((settingsRectangle.X + (settingsRectangle.Width / 2))
                                                                            - (gameFont.MeasureString(diff).X / 2), 313), Color.White);
            spriteBatch.DrawString(gameFont, actualdiff, new Vector2((settingsRectangle.X + (settingsRectangle.Width / 2))
                                                                            - (gameFont.MeasureString(actualdiff).X / 2), 403), host ? (overButton[1] ? Color.White : Color.Black) : Color.White);


        }

        void DrawInfo(SpriteBatch spriteBatch)
        {
            string infotext = Localization.GetString("Lobby");
            string hostname = Localization.GetString("Host") + ": " + hostName;
            string hostip = Localization.GetString("Host") + " IP: " + hostIP;
            string client = Localization.GetString("Client") + ": " + clientName;
            string clientstate = Localization.GetString("ClientState") + ": ";
            string actualClientState = Localization.GetString(clientReady ? "Ready" : "NotReady");
            string buttonText = host ? Localization.GetString("Start") : (clientReady ? Localization.GetString("NotReady") : Localization.GetString("Ready"));

            startRectangle = new Rectangle((infoRectangle.X + (infoRectangle.Width / 2)) - (buttonTexture.Width / 2), 380, buttonTexture.Width, buttonTexture.Height);

            spriteBatch.DrawString(gameFont, infotext, new Vector2((infoRectangle.X + (infoRectangle.Width / 2)) - (gameFont.MeasureString(infotext).X / 2), 20), Color.Black);

            spriteBatch.DrawString(gameFont, hostname, new Vector2(30, 90), Color.Black);
            spriteBatch.DrawString(gameFont, hostip, new Vector2(30, 150), Color.Black);

            spriteBatch.DrawString(gameFont, client, new Vector2(30, 230), Color.Black);
            if (clientName != string.Empty)
            {
                spriteBatch.DrawString(gameFont, clientstate, new Vector2(30, 290), Color.Black);
                spriteBatch.DrawString(gameFont, actualClientState, new Vector2(30 + gameFont.MeasureString(clientstate).X, 290), clientReady ? Color.Green : Color.DarkRed);
            }

            Color c=Color.White;
            if (host)
            {
                if (overButton[2] && clientReady)
                    c = Color.Red;
            }
            else
            {
                if (overButton[2])
                    c = Color.Red;
            }
            spriteBatch.Draw(buttonTexture, startRectangle, c);
            spriteBatch.DrawString(gameFont, buttonText, new Vector2((infoRectangle.X + (infoRectangle.Width / 2)) - (gameFont.MeasureString(buttonText).X / 2), 403), c==Color.White?Color.Black:Color.White);
        }

        void DrawChat(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(cornerTextureLU, new Rectangle(chatRectangle.X - 10, chatRectangle.Y - 10, 10, 10), Color.White);
            spriteBatch.Draw(cornerTextureRU, new Rectangle(chatRectangle.X + chatRectangle.Width, chatRectangle.Y - 10, 10, 10), Color.White);
            spriteBatch.Draw(cornerTextureLD, new Rectangle(chatRectangle.X - 10, chatRectangle.Y + chatRectangle.Height, 10, 10), Color.White);
            spriteBatch.Draw(cornerTextureRD, new Rectangle(chatRectangle.X + chatRectangle.Width, chatRectangle.Y + chatRectangle.Height, 10, 10), Color.White);
            spriteBatch.Draw(whiteTexture, new Rectangle(chatRectangle.X, chatRectangle.Y - 10, chatRectangle.Width, 10), Color.Black);
            spriteBatch.Draw(whiteTexture, new Rectangle(chatRectangle.X, chatRectangle.Y + chatRectangle.Height, chatRectangle.Width, 10), Color.Black);
            spriteBatch.Draw(whiteTexture, new Rectangle(chatRectangle.X - 10, chatRectangle.Y, 10, chatRectangle.Height), Color.Black);
            spriteBatch.Draw(whiteTexture, new Rectangle(chatRectangle.X + chatRectangle.Width, chatRectangle.Y, 10, chatRectangle.Height), Color.Black);

            int pos = 0;

            for (int i = indexOfChat; i < (indexOfChat + maxLines); i++)
            {
                if (i < chat.Count)
                {
                    string str = "(" + String.Format("{0:T}", chat[i].Time) + ") " + chat[i].GetMessageInLanguage();
                    Color c = chat[i].Type == MessageType.Host ? Color.Black :
                        chat[i].Type == MessageType.Client ? Color.White : Color.DarkRed;
                    spriteBatch.DrawString(chatFont, str, new Vector2(30, chatRectangle.Y + (pos * (textHeight + spacing))), c);
                    pos++;
                }
            }

            spriteBatch.DrawString(chatFont, "> " + actualChatMessage + "|", new Vector2(30, (chatRectangle.Y + chatRectangle.Height) - textHeight), Color.Black);

            spriteBatch.Draw(backgroundTexture, new Rectangle(chatRectangle.X + chatRectangle.Width - 20, chatRectangle.Y + 10, 10, 10), Color.Black);
            spriteBatch.Draw(whiteTexture, scrollbarRectangle, Color.White);
            spriteBatch.Draw(backgroundTexture, new Rectangle(chatRectangle.X + chatRectangle.Width - 20, chatRectangle.Y + chatRectangle.Height - 20, 10, 10), Color.Black);
        }
    }
}
