namespace DarkAndLight
{
    /// <summary>
    /// Numbers of the level-up bonus notifications sent to the opponent, as
    /// Sort.ExecuteNetworkNotification handles them.
    /// </summary>
    static class Network
    {
        public const int BonusIncreaseMana = 20;
        public const int BonusDecreaseMana = 21;
        public const int BonusDestroyCard = 22;
        public const int BonusInvokeCard = 23;
        public const int BonusCallCard = 24;
        public const int BonusSetType = 26;
    }
}
