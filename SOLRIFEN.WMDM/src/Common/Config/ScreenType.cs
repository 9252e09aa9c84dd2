namespace SOLRIFEN.WMDM.Common.Config
{
  /// <summary>
  /// The screen type determines the orientation of the screen 
  /// </summary>
  public enum ScreenType
  {
    /// <summary>
    /// Make the WMDM detect the type of screen
    /// </summary>
    Detect = 0,

    /// <summary>
    /// this is a screen that is large portrait (taller than wide) and has a 
    /// barcode located on top.  Most *nix scanners are this way
    /// 
    /// Ex.  
    /// 
    /// | )(| 
    /// | :::|
    /// |    |
    /// |    |
    /// |    |
    /// |    |
    /// | () |
    /// |    |
    /// |    |
    /// |    |
    /// |    |
    /// |    |
    /// | () |
    /// 
    /// </summary>
    RectanglePortrait = 1,
    
    /// <summary>
    /// This is a scanner with a more square screen, the keyboard underneath the display,
    /// and a barocde on the top.
    /// 
    /// Ex. .
    /// | )(|
    /// | : :|
    /// |    |
    /// |    |
    /// | () |
    /// |    |
    /// |    |
    /// |    |
    /// | () |
    /// 
    /// </summary>
    Square = 2,
    UI320x240 = RectanglePortrait,
    UI240x320 = Square,
  }
}
