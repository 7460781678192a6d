namespace Atom.Network
{
    /// <summary>
    /// Type de propagation du message.
    /// </summary>
    public enum PropagationType
    {
        /// <summary>
        /// Pas de propagation du message vers d'autre.
        /// </summary>
        None = 1, 

        /// <summary>
        /// Vers le client a l'origine du message.
        /// </summary>
        OnlyMe = 2,

        /// <summary>
        /// A tous les clients (client a l'origine de l'action doit être dans la liste).
        /// </summary>
        All = 3
    }
}
