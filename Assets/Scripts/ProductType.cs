// Tipos de producto de la tienda (ShopItem)
public enum ProductType { Custom, Vehicles, Powerups }
