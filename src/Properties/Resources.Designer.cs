// The strongly typed class of Resources.resx: each string by its name. Keep it in step with the
// .resx when a string is added.

namespace JSON.GTA.Logistics.YLD.Properties
{
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("JSON.GTA.Logistics.YLD.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Enter the user name.
        /// </summary>
        internal static string UserNameNotNull
        {
            get { return ResourceManager.GetString("UserNameNotNull", Culture); }
        }

        /// <summary>
        /// Enter the password.
        /// </summary>
        internal static string UserPasswordNotNull
        {
            get { return ResourceManager.GetString("UserPasswordNotNull", Culture); }
        }

        /// <summary>
        /// The user name or the password is wrong.
        /// </summary>
        internal static string UserIdOrPasswordError
        {
            get { return ResourceManager.GetString("UserIdOrPasswordError", Culture); }
        }

        /// <summary>
        /// Required.
        /// </summary>
        internal static string NotNull
        {
            get { return ResourceManager.GetString("NotNull", Culture); }
        }

        /// <summary>
        /// Declared price: {0}
        /// </summary>
        internal static string DeclarePriceTitleFormat
        {
            get { return ResourceManager.GetString("DeclarePriceTitleFormat", Culture); }
        }

        /// <summary>
        /// Weight: {0}
        /// </summary>
        internal static string DeclareWeightTitleFormat
        {
            get { return ResourceManager.GetString("DeclareWeightTitleFormat", Culture); }
        }

        /// <summary>
        /// Pieces: {0}
        /// </summary>
        internal static string DeclarePiecesTitleFormat
        {
            get { return ResourceManager.GetString("DeclarePiecesTitleFormat", Culture); }
        }

        /// <summary>
        /// Set the declared name of every line to
        /// </summary>
        internal static string DeclareEnNameSetAsTitle
        {
            get { return ResourceManager.GetString("DeclareEnNameSetAsTitle", Culture); }
        }

        /// <summary>
        /// add
        /// </summary>
        internal static string AddTitle
        {
            get { return ResourceManager.GetString("AddTitle", Culture); }
        }

        /// <summary>
        /// subtract
        /// </summary>
        internal static string SubtractTitle
        {
            get { return ResourceManager.GetString("SubtractTitle", Culture); }
        }

        /// <summary>
        /// multiply by
        /// </summary>
        internal static string MultiplyTitle
        {
            get { return ResourceManager.GetString("MultiplyTitle", Culture); }
        }

        /// <summary>
        /// divide by
        /// </summary>
        internal static string DivideTitle
        {
            get { return ResourceManager.GetString("DivideTitle", Culture); }
        }

        /// <summary>
        /// set to
        /// </summary>
        internal static string ReplaceTitle
        {
            get { return ResourceManager.GetString("ReplaceTitle", Culture); }
        }

        /// <summary>
        /// Remove this customs line?
        /// </summary>
        internal static string ConfirmTheRemovalTheCurrentCustomsProducts
        {
            get { return ResourceManager.GetString("ConfirmTheRemovalTheCurrentCustomsProducts", Culture); }
        }

        /// <summary>
        /// An order keeps at least one customs line.
        /// </summary>
        internal static string ProductContainsAtLeastOneCustoms
        {
            get { return ResourceManager.GetString("ProductContainsAtLeastOneCustoms", Culture); }
        }
    }
}
