/*
 * Holds tunable score settings for game events as a ScriptableObject asset, mostly whole numbers
 * plus one float. With no methods, any scoring code reads these public fields directly.
 */
using Stone;
using UnityEngine;

[Info("Данные очков", "")]
public class ScoresData : ScriptableObject
{  
    [Info( "Выполнение миссии", "Очки за выполнение миссии по звездам" )]
    public int[] completeMission;

    [Info( "За расстояние", "Очки за расстояние" )]
    public float distance = 1.0f;

    [Info( "За этап", "Очки за этап" )]
    public int completeStage = 100;

    [Info("За прохождение игры", "Очки за прохождение игры")]
    public int completeGame = 10000;

    [Info("За монеты", "Очки за монеты")]
    public int takeThought = 10;

    [Info("За еду", "Очки за еду")]
    public int takeFood = 100;

    [Info("За перец", "Очки за перец")]
    public int takePepper = 100;

    [Info("Выход в космос", "Очки за выход в космос")]
    public int spaceIn = 1000;

    [Info("Использование вертикальных ускорителей", "Очки за использование вертикальных ускорителей")]
    public int verticalAccelerator = 300;

    [Info("Фото с редкой встречи", "Очки за фото с редкой встречи")]
    public int makeUniqueScreenShot = 2500;

    [Info("Коэфициент высоты", "Коэфициент высоты")]
    public int maxHeightCoefficient = 3;

    [Info("За идеи в кластере", "За идеи в кластере")]
    public int takeGear = 50;

    [Info("За кластер мыслей", "За кластер мыслей")]
    public int takeThoughtsCluster = 5000;

    [Info("Средняя дистанция игры", "Средняя дистанция игры")]
    public int middleGameDistance = 35300;

    [Info("Среднее время прохождения игры", "Среднее время прохождения игры")]
    public int middleGameTime = 660;

    [Info("Скоресы за время", "Скоресы за время")]
    public int speedBonus = 100;
}
