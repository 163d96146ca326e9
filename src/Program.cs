namespace MoodLight
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (AddSomeLightGame game = new AddSomeLightGame())
            {
                game.Run();
            }
        }
    }
#endif
}
