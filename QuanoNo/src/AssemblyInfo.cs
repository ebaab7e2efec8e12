using System;
using System.Reflection;
using System.Runtime.InteropServices;

// Allgemeine Informationen über eine Assembly werden über die folgenden 
// Attribute gesteuert. Ändern Sie diese Attributwerte, um die Informationen zu ändern,
// die einer Assembly zugeordnet sind.

// Die mit ComVisible auf "false" festgelegten Typen sind innerhalb des Assemblys nicht
// sichtbar. Wenn Sie auf einen Typ in diesem Assembly von COM aus
// zugreifen müssen, legen Sie das ComVisible-Attribut für diesen Typ auf "true" fest.
[assembly: ComVisible(false)]

// Die folgende GUID dient als ID der Typbibliothek, wenn dieses Projekt von COM verfügbar gemacht wird.
[assembly: Guid("87bd6597-7c3f-4e16-8bda-7f8cd5f5a366")]

[assembly: AssemblyVersion("0.1.0.0")]
