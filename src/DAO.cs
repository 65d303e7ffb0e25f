// Imported by the job screens; nothing in it is called.
namespace Task1.DAO
{
}
