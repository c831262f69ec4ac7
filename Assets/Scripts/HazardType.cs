// Tipos de obstaculo (HazardController)
public enum HazardType { Wall, ElectricWall, GearSmall, GearMedium, GearBig, ElectricLight, EyeSmall, EyeBig, Balloon, EyeBullet, BalloonBullet }
