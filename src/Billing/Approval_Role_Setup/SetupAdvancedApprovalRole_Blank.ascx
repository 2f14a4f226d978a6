<%@ Control Language="C#" %>
<p>Select an approval role to see its employees.</p>
