import dayjs from 'dayjs';
import { RouteEnum } from '../../../enum/RouteEnum';
import { ResourceDataProviderEnum } from '../../../enum/ResourceDataProviderEnum';
import { Value } from '../../../dto/ClientDto';

// Liste {{RouteName}} / {{ClassName}} : une colonne par propriété.
export const {{ClassName}}ListPage = ({ rows }: { rows: Value[] }) => (
  <table data-resource={ResourceDataProviderEnum.{{RouteNameUpper}}_{{ClassNameUpper}}}>
    <tbody>
      {rows.map((row) => (
        <tr key={String(row.id)}>
{{Content}}          <td><a href={RouteEnum.{{RouteNameUpper}}_{{ClassNameUpper}}_EDIT.replace(':id', String(row.id))}>Modifier</a></td>
        </tr>
      ))}
    </tbody>
  </table>
);
