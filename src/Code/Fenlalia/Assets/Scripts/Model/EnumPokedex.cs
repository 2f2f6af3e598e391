// Pokedex page kind (PokedexDefine.Type).
public enum EnumPokedex
{
    Enemy,
    Terrain,
    Tower,
}
