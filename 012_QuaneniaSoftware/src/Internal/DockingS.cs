namespace QuaneniaSoftware.Internal
{
}
