namespace SolvoMex.Modules.FlowerKnightGirls
{
    public static class ModuleConfig
    {
        public static bool UseRemoteCache;
        public static bool LocalHack_UseFullBook;

        /// <summary>
        /// Runs once before first use, setting these defaults and passing this namespace to ModuleConfigRegistry.Register.
        /// </summary>
        static ModuleConfig()
        {
            UseRemoteCache = true;
            LocalHack_UseFullBook = false;

            ModuleConfigRegistry.Register(typeof(ModuleConfig).Namespace);
        }
    }
}
