public enum ShrineReward {
    /// <summary>
    /// Values are implicit, so inserting a reward renumbers every reward after it.
    /// </summary>
    restoreHp, //ROX, JAEL
    restoreCharge, //DRAGON
    healInjuries, //TABITHA
    atkBuff,  //ARDOK  
    shieldBuff,  //ARDOK 
    revealTimeMods, //SORROW
    multiCoin,
    clearBlockAndLockedPassages,
    doubleProvisions,
    revealLoot, //PELAGIC
    gainXp, //EYNOS
    forceAmbush,
    restoreMorale, //GAR
    resetTime, //DRAGON
    gainRandomResistance,
    enemyHealthReduced,
    atkDebuff,
    newEnemies
}
