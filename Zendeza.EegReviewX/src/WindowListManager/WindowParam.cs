namespace Zendeza.EegReviewX.WindowListManager
{
    /// <summary>
    /// Parametro per la definizione della Dashboard
    /// </summary>
    public class WindowParam
    {
        /// <summary>
        /// imposta e recupera il Titolo da visualizzare
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// imposta e recupera Abilita/Disabilita la voce
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Tag di associazione
        /// </summary>
        public int Tag { get; set; }

        public WindowParam() { }
    }
}
