//------------------------------------------------------------------------------
// Strongly typed access to the add-on's resources (Resources.resx): the strings and images that
// its code names.
//------------------------------------------------------------------------------

namespace SolraFen.Properties {
    using System;
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SolraFen.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap Add16 {
            get {
                object obj = ResourceManager.GetObject("Add16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AddCircle {
            get {
                object obj = ResourceManager.GetObject("AddCircle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap And16 {
            get {
                object obj = ResourceManager.GetObject("And16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AreYouSureYouWantToClearAllTheData {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToClearAllTheData", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap arrow_circle_double {
            get {
                object obj = ResourceManager.GetObject("arrow_circle_double", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_state_blue_collapsed {
            get {
                object obj = ResourceManager.GetObject("arrow_state_blue_collapsed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_state_blue_expanded {
            get {
                object obj = ResourceManager.GetObject("arrow_state_blue_expanded", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_state_blue_hidden {
            get {
                object obj = ResourceManager.GetObject("arrow_state_blue_hidden", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_state_visible {
            get {
                object obj = ResourceManager.GetObject("arrow_state_visible", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap asterisk_yellow {
            get {
                object obj = ResourceManager.GetObject("asterisk_yellow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Bad {
            get {
                return ResourceManager.GetString("Bad", resourceCulture);
            }
        }
        
        internal static string BloodHound {
            get {
                return ResourceManager.GetString("BloodHound", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BloodHoundBanner {
            get {
                object obj = ResourceManager.GetObject("BloodHoundBanner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string BloodHoundFailedToLoadTemplateFileX0X1 {
            get {
                return ResourceManager.GetString("BloodHoundFailedToLoadTemplateFileX0X1", resourceCulture);
            }
        }
        
        internal static string BloodHoundTemplate {
            get {
                return ResourceManager.GetString("BloodHoundTemplate", resourceCulture);
            }
        }
        
        internal static string BloodHoundTrialDescription {
            get {
                return ResourceManager.GetString("BloodHoundTrialDescription", resourceCulture);
            }
        }
        
        internal static string CannotDeleteSolverBecauseTheFollowingLogic {
            get {
                return ResourceManager.GetString("CannotDeleteSolverBecauseTheFollowingLogic", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap chart_curve {
            get {
                object obj = ResourceManager.GetObject("chart_curve", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chart_organisation {
            get {
                object obj = ResourceManager.GetObject("chart_organisation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ClearData {
            get {
                return ResourceManager.GetString("ClearData", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap color_swatch {
            get {
                object obj = ResourceManager.GetObject("color_swatch", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ConnectedNodes {
            get {
                return ResourceManager.GetString("ConnectedNodes", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Copy {
            get {
                object obj = ResourceManager.GetObject("Copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap edit_add {
            get {
                object obj = ResourceManager.GetObject("edit_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EmptyPlotColor {
            get {
                object obj = ResourceManager.GetObject("EmptyPlotColor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ErrorOnFileOpen {
            get {
                return ResourceManager.GetString("ErrorOnFileOpen", resourceCulture);
            }
        }
        
        internal static string ErrorOnFileSave {
            get {
                return ResourceManager.GetString("ErrorOnFileSave", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap export {
            get {
                object obj = ResourceManager.GetObject("export", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ExtremelyBad {
            get {
                return ResourceManager.GetString("ExtremelyBad", resourceCulture);
            }
        }
        
        internal static string ExtremelyGood {
            get {
                return ResourceManager.GetString("ExtremelyGood", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap filesave {
            get {
                object obj = ResourceManager.GetObject("filesave", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap filesaveas {
            get {
                object obj = ResourceManager.GetObject("filesaveas", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Good {
            get {
                return ResourceManager.GetString("Good", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap GreenCircle {
            get {
                object obj = ResourceManager.GetObject("GreenCircle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap handtool {
            get {
                object obj = ResourceManager.GetObject("handtool", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap help_book {
            get {
                object obj = ResourceManager.GetObject("help_book", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string In {
            get {
                return ResourceManager.GetString("In", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap invert {
            get {
                object obj = ResourceManager.GetObject("invert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap license_manager {
            get {
                object obj = ResourceManager.GetObject("license_manager", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MultipleNodesSelected {
            get {
                return ResourceManager.GetString("MultipleNodesSelected", resourceCulture);
            }
        }
        
        internal static string Neutral {
            get {
                return ResourceManager.GetString("Neutral", resourceCulture);
            }
        }
        
        internal static string NoNodeSelected {
            get {
                return ResourceManager.GetString("NoNodeSelected", resourceCulture);
            }
        }
        
        internal static string Not {
            get {
                return ResourceManager.GetString("Not", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Open2 {
            get {
                object obj = ResourceManager.GetObject("Open2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Or16 {
            get {
                object obj = ResourceManager.GetObject("Or16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        internal static string PressTheF5KeyToUpdateBloodHound {
            get {
                return ResourceManager.GetString("PressTheF5KeyToUpdateBloodHound", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap question_frame {
            get {
                object obj = ResourceManager.GetObject("question_frame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RatioPie16 {
            get {
                object obj = ResourceManager.GetObject("RatioPie16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap receptionist {
            get {
                object obj = ResourceManager.GetObject("receptionist", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Result {
            get {
                return ResourceManager.GetString("Result", resourceCulture);
            }
        }
        
        internal static string RNDetailsX0 {
            get {
                return ResourceManager.GetString("RNDetailsX0", resourceCulture);
            }
        }
        
        internal static string SaveTemplate {
            get {
                return ResourceManager.GetString("SaveTemplate", resourceCulture);
            }
        }
        
        internal static string SolversInUse {
            get {
                return ResourceManager.GetString("SolversInUse", resourceCulture);
            }
        }
        
        internal static string Somewhat {
            get {
                return ResourceManager.GetString("Somewhat", resourceCulture);
            }
        }
        
        internal static string SomewhatBad {
            get {
                return ResourceManager.GetString("SomewhatBad", resourceCulture);
            }
        }
        
        internal static string SomewhatGood {
            get {
                return ResourceManager.GetString("SomewhatGood", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap sync {
            get {
                object obj = ResourceManager.GetObject("sync", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ThereWasAProblemOpeningTheFile {
            get {
                return ResourceManager.GetString("ThereWasAProblemOpeningTheFile", resourceCulture);
            }
        }
        
        internal static string ThereWasAProblemSavingTheFile {
            get {
                return ResourceManager.GetString("ThereWasAProblemSavingTheFile", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Trash {
            get {
                object obj = ResourceManager.GetObject("Trash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string TruthTableContainsX0WhichIsNotConnectedToT {
            get {
                return ResourceManager.GetString("TruthTableContainsX0WhichIsNotConnectedToT", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap two_gears {
            get {
                object obj = ResourceManager.GetObject("two_gears", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Unnamed {
            get {
                return ResourceManager.GetString("Unnamed", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap update {
            get {
                object obj = ResourceManager.GetObject("update", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Very {
            get {
                return ResourceManager.GetString("Very", resourceCulture);
            }
        }
        
        internal static string VeryBad {
            get {
                return ResourceManager.GetString("VeryBad", resourceCulture);
            }
        }
        
        internal static string VeryGood {
            get {
                return ResourceManager.GetString("VeryGood", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Video {
            get {
                object obj = ResourceManager.GetObject("Video", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string WouldYouLikeToSaveYourBloodHoundTemplate {
            get {
                return ResourceManager.GetString("WouldYouLikeToSaveYourBloodHoundTemplate", resourceCulture);
            }
        }
        
        internal static string WWWSolraFenCOM {
            get {
                return ResourceManager.GetString("WWWSolraFenCOM", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap XOr16 {
            get {
                object obj = ResourceManager.GetObject("XOr16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
