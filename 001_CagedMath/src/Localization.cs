/*
 * Holds a fixed table of interface texts in English and Czech and returns the text for whichever
 * language is current. The outer key is a text name and the inner key is the integer value of a
 * Language. The static constructor builds the table once, before the class is first used, by
 * calling FillDictionary, which calls AddStrings for each name. GetString reads the table using
 * CurrentLanguage, and SetNextLanguage cycles that value, so the same name yields a different text
 * after a switch.
 */
using System.Collections.Generic;
using System;

namespace CagedMath
{
    /// <summary>
    /// Static class that store strings in different languages. Localization class.
    /// </summary>
    public static class Localization
    {
        /// <summary>
        /// Enum language list.
        /// </summary>
        public enum Language
        {
            /// <summary>
            /// The order of these members sets their integer values, English 0 and Czech 1.
            /// AddStrings stores texts under those same numbers and SetNextLanguage cycles through
            /// them, so reordering or inserting a member changes which text each language receives.
            /// </summary>
            English,
            Czech
        }

        /// <summary>
        /// Dictionary of strings.
        /// </summary>
        private static Dictionary<string, Dictionary<int, string>> strings;
        
        /// <summary>
        /// Gets or sets current Language.
        /// </summary>
        public static Language CurrentLanguage { get; set; }

        /// <summary>
        /// Get or sets number of languages.
        /// </summary>
        public static int Languages { get; set; }

        /// <summary>
        /// Static constructor, set default language to english and create dictionary.
        /// </summary>
        static Localization()
        {
            // Must equal the number of inner keys AddStrings writes. SetNextLanguage uses this
            // value as its modulus. Because it is publicly settable, a value of zero makes the
            // modulo throw DivideByZeroException. A value above 2 can produce a Language with no
            // texts, for which GetString falls back to the name.
            Languages = 2;
            CurrentLanguage = Language.English;
            
            // The dictionary has to exist before FillDictionary runs, because every AddStrings
            // call writes into it.
            strings = new Dictionary<string, Dictionary<int, string>>();
            FillDictionary();
        }

        /// <summary>
        /// Gets the string with the given name in the current language, or the name itself if there is none.
        /// </summary>
        /// <param name="name">Name of the string</param>
        public static string GetString(string name)
        {
            // Both levels are checked before indexing, so a missing name or a missing language
            // never throws KeyNotFoundException. A null name still throws ArgumentNullException
            // from ContainsKey. For example, with CurrentLanguage Czech, "Exit" gives "Konec".
            if (strings.ContainsKey(name) && strings[name].ContainsKey((int)CurrentLanguage)) return strings[name][(int)CurrentLanguage];
            // Falling back to the name keeps unknown keys visible on screen rather than failing.
            // For example, "Size11" has no entry and comes back as "Size11".
            return name;
        }

        /// <summary>
        /// Add strings with names.
        /// </summary>
        /// <param name="name">Name of string</param>
        /// <param name="english">English text</param>
        /// <param name="czech">Czech text</param>
        private static void AddStrings(string name, string english, string czech)
        {
            // Assigning through the indexer replaces any earlier entry with the same name, so if a
            // name is added twice, the last call wins instead of throwing.
            strings[name] = new Dictionary<int, string>();
            // The keys 0 and 1 are written as literals, so they only line up with the languages as
            // long as the enum keeps English first and Czech second.
            strings[name].Add(0, english);
            strings[name].Add(1, czech);
        }

        /// <summary>
        /// Set next language as current.
        /// </summary>
        public static void SetNextLanguage()
        {
            // Adds one and wraps with the modulus. From Czech, 1 + 1 = 2, and 2 % 2 = 0 gives
            // English. From English, 0 + 1 = 1 gives Czech.
            CurrentLanguage = (Language)(((int)CurrentLanguage + 1) % Languages);
        }

        /// <summary>
        /// Fill dictionary with name -> texts pairs.
        /// </summary>
        private static void FillDictionary()
        {
            // Every call below creates a fresh pair of texts, so the table's contents depend only
            // on this list. No text is loaded from outside the class.
            AddStrings("GameName", "Caged Math", "Matika v kleci");

            AddStrings("Singleplayer", "Singleplayer", "Jeden hrac");
            AddStrings("Multiplayer", "Multiplayer", "Vice hracu");
            AddStrings("Options", "Options", "Nastaveni");
            AddStrings("Challenges", "Challenges", "Vyzvy");
            AddStrings("Exit", "Exit", "Konec");
            AddStrings("ExitMessage", "Are you sure you want to exit this game ?", "Opravdu chcete ukoncit hru ?");

            // The value under this name is the name of the current language itself, so asking for
            // "Language" shows "English" or "Cestina" depending on CurrentLanguage.
            AddStrings("Language", "English", "Cestina");
            AddStrings("Back", "Back", "Zpet");
            // The On and Off forms of each setting are separate names, such as MusicOn and
            // MusicOff. The text shown depends only on which of the two names is requested.
            AddStrings("MusicOn", "Music: On", "Hudba: Ano");
            AddStrings("SoundsOn", "Sounds: On", "Zvuky: Ano");
            AddStrings("FullscreenOn", "Fullscreen", "Cela obrazovka");

            AddStrings("MusicOff", "Music: Off", "Hudba: Ne");
            AddStrings("SoundsOff", "Sounds: Off", "Zvuky: Ne");
            AddStrings("FullscreenOff", "Windowed", "V okne");
            AddStrings("Resolution", "Resolution", "Rozliseni");
            // Names beginning with "for" hold lowercase phrases meant to be read after a key hint,
            // such as "for NO".
            AddStrings("forNo", "for NO", "pro NE");
            AddStrings("forYes", "for YES", "pro ANO");

            AddStrings("QuickPlay", "Quick game", "Rychla hra");
            AddStrings("Play", "Play", "Hrat");
            AddStrings("CustomPlay", "Custom game", "Vlastni hra");
            AddStrings("Scoreboard", "Scoreboard", "Zebricek");
            AddStrings("HowToPlay", "How to Play", "Jak hrat");
            AddStrings("Settings", "Settings", "Nastaveni");
            AddStrings("Start", "Start", "Zacit");

            AddStrings("Practice", "Practice", "Trenink");
            AddStrings("Normal", "Normal", "Bezne");

            // "size" and "Size" are distinct keys because dictionary lookup is case-sensitive.
            // Each holds its own capitalisation.
            AddStrings("size", "size", "velikost");
            AddStrings("Size", "Size", "Velikost");
            // Only sizes 4 through 10 have entries. A name built for any other number gets the
            // name itself back from GetString.
            AddStrings("Size4", "Size: 4", "Velikost: 4");
            AddStrings("Size5", "Size: 5", "Velikost: 5");
            AddStrings("Size6", "Size: 6", "Velikost: 6");
            AddStrings("Size7", "Size: 7", "Velikost: 7");
            AddStrings("Size8", "Size: 8", "Velikost: 8");
            AddStrings("Size9", "Size: 9", "Velikost: 9");
            AddStrings("Size10", "Size: 10", "Velikost: 10");

            AddStrings("Easy", "Easy", "Zacatecnik");
            AddStrings("Medium", "Medium", "Pokrocily");
            AddStrings("Hard", "Hard", "Znalec");
            AddStrings("Expert", "Expert", "Expert");
            AddStrings("toPrev", "for PREVIOUS", "pro PREDCHOZI");
            AddStrings("toNext", "for NEXT", "pro DALSI");
            AddStrings("toQuit", "for QUIT ", "pro ODCHOD");

            AddStrings("Loading", "Loading ...", "Nahravani ...");

           
            AddStrings("Paused", "Paused", "Pauza");
            AddStrings("ResumeGame", "Resume Game", "Pokracovat");
            AddStrings("QuitGame", "Quit Game", "Ukoncit hru");
            // This text contains Environment.NewLine. MessageBoxScreen, when its message contains
            // that separator, splits it and draws only the first two pieces, one below the other.
            // A third line added here would not be drawn by that screen.
            AddStrings("QuitConfirm", "Are you sure you want to quit ?" + Environment.NewLine + "Game will be saved.", "Opravdu chcete tuto hru ukoncit ?" + Environment.NewLine + "Hra bude ulozena.");

            AddStrings("Difficulty", "Difficulty", "Obtiznost");
            AddStrings("Record", "Record", "Rekord");
            AddStrings("Time", "Time", "Cas");
            AddStrings("forUndo", "Undo", "Zpet");
            AddStrings("forMenu", "Menu", "Menu");
            AddStrings("forCheck", "Check", "Kontrola");
            AddStrings("forSolution", "Solution", "Reseni");
            AddStrings("forGiveup", "Give up", "Vzdat");
            AddStrings("Undo", "Undo", "Krok zpet");
            AddStrings("Menu", "Menu", "Menu");
            AddStrings("Check", "Check", "Kontrola");
            AddStrings("Solution", "Solution", "Reseni");

            // The completion sentence is split into two names so that other text can go between
            // them. The split points differ by language; the Czech first part is the single word
            // "Hra".
            AddStrings("NormalGameCompletePart1", "You finished", "Hra");
            AddStrings("NormalGameCompletePart2", "game in", "vyresena v case");
            AddStrings("PracticeGameCompletePart1", "You finished", "Hra");
            AddStrings("PracticeGameCompletePart2", "game", "vyresena");
            AddStrings("forReturnToMenu", "for RETURN to main menu", "pro NAVRAT do hlavniho menu");

            AddStrings("ProfileChoose", "Choose profile", "Vyberte profil");
            AddStrings("CreateProfile", "Create profile", "Vytvorit profil");
            AddStrings("InsertProfileName", "Insert name of new profile:", "Zadejte jmeno noveho profilu:");
            AddStrings("InsertProfileNameToDelete", "Insert name of profile to delete:", "Zadejte jmeno profilu ke smazani:");
            AddStrings("forAccept", "for ACCEPT", "pro PRIJETI");
            AddStrings("forCancel", "for CANCEL", "pro ODMITNUTI");
            AddStrings("forReturn", "for RETURN", "pro NAVRAT");
            AddStrings("NullName", "Name cannot be empty.", "Jmeno nemuze byt prazdne.");
            AddStrings("DuplicateName", "Profile with this name already exists.", "Profil s timto jmenem jiz existuje.");
            AddStrings("DeleteProfile", "Delete profile", "Smazat profil");
            AddStrings("DeleteConfirmation", "Are you sure you want delete that profile ?", "Opravdu chcete tento profil smazat ?");
            AddStrings("ProfileDontExists", "There is no such profile.", "Takovy profil neexistuje.");

            AddStrings("Continue", "Continue", "Pokracovat");
            AddStrings("NoRecord", "No record", "Neexistuje");
            AddStrings("NewRecord", "Your time made it to the scoreboard !", "Tvuj cas se dostal do zebricku !");

            // Challenge names use indices 0 through 14, fifteen in all. Each index matches the
            // ChallengesDescription entry with the same number, so adding a challenge needs a name
            // and a description under the same index.
            AddStrings("ChallengesName0", "I'm rookie", "Jsem zacatecnik");
            AddStrings("ChallengesName1", "Warming up", "Zahrivam se");
            AddStrings("ChallengesName2", "Getting tough", "Prituhuje");
            AddStrings("ChallengesName3", "I'm pro", "Jsem profik");
            AddStrings("ChallengesName4", "Think fast", "Myslim rychle");
            AddStrings("ChallengesName5", "Fast and furious", "Rychle a zbesile");
            AddStrings("ChallengesName6", "Speed of light", "Rychlost svetla");
            AddStrings("ChallengesName7", "Math is my hobby", "Matika je mi konickem");
            AddStrings("ChallengesName8", "7 is my lucky number", "7 je me stastne cislo");
            AddStrings("ChallengesName9", "64 ? Piece of cake", "64 ? Brnkacka");
            AddStrings("ChallengesName10", "Never give up", "Nikdy to nevzdavam");
            AddStrings("ChallengesName11", "Unbeatable", "Neporazitelny");
            AddStrings("ChallengesName12", "This game is fun", "Tahle hra je sranda");
            AddStrings("ChallengesName13", "Love this game", "Miluju tuhle hru");
            AddStrings("ChallengesName14", "I'm addicted", "Jsem zavisly");

            // The descriptions pair with the names above by index. For example, index 4 is "Think
            // fast" with "Finish game in 60 seconds".
            AddStrings("ChallengesDescription0", "Finish easy game", "Dohraj hru pro zacatecnika");
            AddStrings("ChallengesDescription1", "Finish medium game", "Dohraj hru pro pokrocileho");
            AddStrings("ChallengesDescription2", "Finish hard game", "Dohraj hru pro znalce");
            AddStrings("ChallengesDescription3", "Finish expert game", "Dohraj hru pro experta");
            AddStrings("ChallengesDescription4", "Finish game in 60 seconds", "Dokonci hru pod 60 sekund");
            AddStrings("ChallengesDescription5", "Finish game in 30 seconds", "Dokonci hru pod 30 sekund");
            AddStrings("ChallengesDescription6", "Finish game in 20 seconds", "Dokonci hru pod 20 sekund");
            AddStrings("ChallengesDescription7", "Finish 6x6 game", "Dohraj hru 6x6");
            AddStrings("ChallengesDescription8", "Finish 7x7 game", "Dohraj hru 7x7");
            AddStrings("ChallengesDescription9", "Finish 8x8 game", "Dohraj hru 8x8");
            AddStrings("ChallengesDescription10", "Finish 9x9 game", "Dohraj hru 9x9");
            AddStrings("ChallengesDescription11", "Finish 10x10 game", "Dohraj hru 10x10");
            AddStrings("ChallengesDescription12", "Finish 10 games", "Dohraj 10 her");
            AddStrings("ChallengesDescription13", "Finish 100 games", "Dohraj 100 her");
            AddStrings("ChallengesDescription14", "Finish 1000 games", "Dohraj 1000 her");
            AddStrings("Page", "Page", "Strana");

            // This only supplies the message text. The limit of four profiles stated in it is not
            // checked anywhere in this class.
            AddStrings("TooMuchProfiles", "You can have only 4 profiles.", "Muzete mit maximalne 4 profily.");
            AddStrings("ChangeProfile", "Change profile", "Zmenit profil");
            AddStrings("ChooseRole", "Choose role", "Vyberte roli");
            AddStrings("Host", "Host", "Hostitel");
            AddStrings("Client", "Client", "Klient");
            // The bracketed pattern is shown to the user as the expected address format. It is
            // part of the text, not a validation rule.
            AddStrings("InsertIP", "Insert host IP address (aaa.bbb.ccc.ddd):", "Zadejte IP adresu hostitele (aaa.bbb.ccc.ddd):");
            // The text ends with a space so that an address appended after it is separated from
            // the word.
            AddStrings("Connecting", "Connecting to ", "Pripojuji k ");
            AddStrings("forStopConnecting", "for stop connecting.", "pro zruseni pripojovani.");
            AddStrings("WrongIP", "Invalid input for IP address.", "Nespravne zadana IP adresa.");
            AddStrings("LobbyMenu", "Lobby menu", "Lobby menu");
            AddStrings("LobbyQuit", "Are you sure you want to quit lobby ?", "Oprvadu chcete opustit lobby ?");
            AddStrings("ReturnLobby", "Return to lobby", "Zpet do lobby");
            AddStrings("QuitLobby", "Quit lobby", "Opustit lobby");
            AddStrings("Ready", "Ready", "Pripraven");
            AddStrings("NotReady", "Not ready", "Nepripraven");
            AddStrings("ClientState", "Client state", "Stav klienta");
            AddStrings("ChangeStateTo", "changed state to", "zmenil stav na");
            // The lobby status texts from here on, such as "entered the lobby" and "changed state
            // to", are fragments without a subject. They read as continuations of other text
            // placed before them, like a player name.
            AddStrings("GameStarted", "Game has been started", "Hra byla odstartovana");
            AddStrings("ClientConnect", "entered the lobby", "vstoupil do lobby");
            AddStrings("ClientDisconnect", "leaved the lobby", "opustil lobby");
            AddStrings("LobbyClosed", "Host leaved the lobby.", "Hostitel opustil lobby.");
            AddStrings("LobbyFull", "Lobby is occupied by another player.", "Lobby je obsazene jinym hracem.");
            AddStrings("LobbyEmptyFull", "There is no lobby on the given IP address or is full.", "Na zadane IP adrese neni zadne lobby nebo je plne.");
            AddStrings("NoRecordSet", "No record set.", "Zadny rekord nevytvoren.");
            AddStrings("SureToGiveUp", "Are you sure you want to give up this game ?", "Opravdu chcete tuto hru vzdat ?");
            // The three end-of-match texts are full sentences that already state the result, so
            // each can be shown on its own, for instance as a message with only a confirm button.
            AddStrings("OtherQuit", "Second player gave up game. You won.", "Druhy hrac hru vzdal. Vyhral jste.");
            AddStrings("OtherDone", "Second player finished first. You lost.", "Druhy hrac zvitezil. Prohral jste.");
            AddStrings("GameWin", "Congratulations you finished first and won.", "Blahopreji dokoncil jste hru prvni a vyhral jste.");
            // This is the last entry. Any name not added by this point resolves to itself through
            // GetString.
            AddStrings("forReturnToLobby", "for return to lobby.", "pro navrat do lobby.");
        }
    }
}
