import dayjs from 'dayjs';
import { useState } from 'react';
import { RouteEnum } from '../../../enum/RouteEnum';
import { ResourceDataProviderEnum } from '../../../enum/ResourceDataProviderEnum';
import { Value } from '../../../dto/ClientDto';

// Fiche {{RouteName}} / {{ClassName}} : ajout et modification.
export const {{ClassName}}AddEditPage = ({ initial, onSave }: { initial: Value; onSave: (resource: string, value: Value) => void }) => {
  const [value, setValue] = useState<Value>(initial);
  const set = (name: string, v: unknown) => setValue({ ...value, [name]: v });
  return (
    <form onSubmit={(e) => { e.preventDefault(); onSave(ResourceDataProviderEnum.{{RouteNameUpper}}_{{ClassNameUpper}}, value); }}>
{{Content}}      <button type="submit">Enregistrer</button>
      <a href={RouteEnum.{{RouteNameUpper}}_{{ClassNameUpper}}}>Retour</a>
    </form>
  );
};
