// Valor que muestra una barra (BarController)
public enum ValueType { HP, XP }
