
/// <param name="Stats">The statistic values being checked.</param>
public delegate void ProcessStatisticSetDelegate( StatisticSet Stats );
