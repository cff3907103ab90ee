public struct CoordXZ {
    public int x;
    public int z;

    public CoordXZ(int pX, int pZ) {
        x = pX;
        z = pZ;
    }
}
