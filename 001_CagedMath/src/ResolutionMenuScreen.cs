using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CagedMath
{
    /// <summary>
    /// The resolution menu screen allows the user to select one of the
    /// available screen resolutions.
    /// </summary>
    public class ResolutionMenuScreen : MenuScreen
    {
        List<MenuEntry> menuEntries;

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ResolutionMenuScreen()
            : base(string.Empty, true)
        {
            // Create our menu entries.
            menuEntries = new List<MenuEntry>();

            // Entry text must keep the form "WIDTHxHEIGHT ratio"; the handler parses the numbers
            // from it.
            menuEntries.Add(new MenuEntry("1024x768 4:3"));
            menuEntries.Add(new MenuEntry("1280x800 16:10"));
            menuEntries.Add(new MenuEntry("1280x1024 5:4"));
            menuEntries.Add(new MenuEntry("1366x768 16:9"));
            menuEntries.Add(new MenuEntry("1440x900 16:10"));
            menuEntries.Add(new MenuEntry("1680x1050 16:10"));
            menuEntries.Add(new MenuEntry("1920x1080 16:9"));

            MenuEntry backMenuEntry = new MenuEntry("Back");
            
            // Hook up menu event handlers.
            foreach (MenuEntry me in menuEntries)
                me.Selected += menuEntrySelected;

            // Back goes through the same cancel path as the cancel input.
            backMenuEntry.Selected += OnCancel;

            foreach (MenuEntry me in menuEntries)
                MenuEntries.Add(me);

            MenuEntries.Add(backMenuEntry);
        }




        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when a resolution is selected.
        /// </summary>
        void menuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            string selectedResolution = ((MenuEntry)sender).Text;
            String[] parameters;
            // "1366x768 16:9" splits into "1366" and "768 16:9"; the height is the part before the
            // first space, giving 1366 and 768. The ratio contains no 'x', so it never adds a
            // split.
            parameters = selectedResolution.Split('x');
            this.ScreenManager.SetResolution(int.Parse(parameters[0]), int.Parse(parameters[1].Split(' ')[0]));
        }       
        
        #endregion    
    }
}
